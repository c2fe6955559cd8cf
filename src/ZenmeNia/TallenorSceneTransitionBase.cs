namespace ZenmeNia
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// What the main controller plays around a scene change: in before the old scene goes, out
    /// once the new one is loaded.
    /// </summary>
    public abstract class TallenorSceneTransitionBase : MonoBehaviour
    {
        public abstract IEnumerator TransitionInAsync();

        public abstract IEnumerator TransitionOutAsync();
    }
}
