namespace ZenmeNia
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A role config, role/&lt;configId&gt;: the bones and body renderers of its model (by the Game
    /// enum names), the dress it comes in, and the prefabs attached to it when it is a main role.
    /// </summary>
    [Serializable]
    public class TallenorRoleConfigData
    {
        private const string CONFIG_PATH = "role/";

        public List<string> Bones = new List<string>();
        public List<string> Renderers = new List<string>();
        public List<string> Dress = new List<string>();
        public List<string> MainRolePrefabs = new List<string>();

        public static TallenorRoleConfigData Load(string configId)
        {
            return TallenorData.LoadFromJsonResource<TallenorRoleConfigData>(CONFIG_PATH + configId);
        }
    }
}
