using UnityEngine;

namespace ZenmeNia
{
    /// <summary>
    /// Instantiates prefabs (by Resources path or reference) under a parent, and places objects in
    /// the hierarchy.
    /// </summary>
    public static class TallenorLoad
    {
        /// <summary>
        /// How an object sits under its new parent: Non snaps it to the parent (local position zero,
        /// no rotation, scale one); Local keeps its own local position, rotation and scale.
        /// </summary>
        public enum TransStayOption
        {
            Non,
            Local,
        }

        #region Instantiate

        /// <summary>Loads the prefab with Resources.Load; null (and an error) when it cannot be loaded.</summary>
        public static GameObject Instantiate(string path, Transform parent = null, TransStayOption option = TransStayOption.Local)
        {
            return Instantiate(LoadPrefab(path), parent, option);
        }

        public static GameObject Instantiate(GameObject prefab, Transform parent = null, TransStayOption option = TransStayOption.Local)
        {
            if (prefab == null)
            {
                return null;
            }

            GameObject go = Object.Instantiate(prefab, parent, false);
            ApplyOption(go.transform, option);
            return go;
        }

        /// <summary>The instance's T; added to it when the prefab has none.</summary>
        public static T Instantiate<T>(string path, Transform parent = null, TransStayOption option = TransStayOption.Local) where T : Component
        {
            return Instantiate<T>(LoadPrefab(path), parent, option);
        }

        public static T Instantiate<T>(GameObject prefab, Transform parent = null, TransStayOption option = TransStayOption.Local) where T : Component
        {
            GameObject go = Instantiate(prefab, parent, option);
            return go == null ? null : GetOrAddComponent<T>(go);
        }

        /// <summary>Instantiates the prefab at path, or with an empty path creates a new object with T.</summary>
        public static T InstantiateOrCreate<T>(string path, Transform parent = null, TransStayOption option = TransStayOption.Local) where T : Component
        {
            return string.IsNullOrEmpty(path) ? Create<T>(parent, option) : Instantiate<T>(path, parent, option);
        }

        /// <summary>Instantiates the prefab, or without one creates a new object with T.</summary>
        public static T InstantiateOrCreate<T>(GameObject prefab, Transform parent = null, TransStayOption option = TransStayOption.Local) where T : Component
        {
            return prefab == null ? Create<T>(parent, option) : Instantiate<T>(prefab, parent, option);
        }

        /// <summary>A new object named after T; under a UI parent it gets a RectTransform.</summary>
        private static T Create<T>(Transform parent, TransStayOption option) where T : Component
        {
            GameObject go = new GameObject(typeof(T).Name);
            if (parent is RectTransform)
            {
                go.AddComponent<RectTransform>();
            }
            SetParent(go.transform, parent, option);
            return go.AddComponent<T>();
        }

        private static GameObject LoadPrefab(string path)
        {
            GameObject prefab = string.IsNullOrEmpty(path) ? null : Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                Debug.LogError("TallenorLoad: no prefab at '" + path + "'");
            }
            return prefab;
        }

        #endregion

        #region Hierarchy

        public static T GetOrAddComponent<T>(GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            return component != null ? component : go.AddComponent<T>();
        }

        public static void SetParent(Component child, Transform parent, TransStayOption option)
        {
            child.transform.SetParent(parent, false);
            ApplyOption(child.transform, option);
        }

        private static void ApplyOption(Transform transform, TransStayOption option)
        {
            if (option != TransStayOption.Non)
            {
                return;
            }
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        #endregion
    }
}
