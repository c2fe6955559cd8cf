namespace ZenmeNia
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// A dress item the role wears: its model under the role and the renderers it shows.
    /// </summary>
    [Serializable]
    public class TallenorDressItemModelSet
    {
        public string ItemId;
        public string CategoryId;
        public GameObject ItemObject;
        public List<SkinnedMeshRenderer> ItemRenderers = new List<SkinnedMeshRenderer>();
    }
}
