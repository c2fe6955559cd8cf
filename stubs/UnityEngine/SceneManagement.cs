// Stand-in for Unity's scene management: scenes are built from the host's scene table (see Host.AddScene).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public static class SceneManager
    {
        internal const int DontDestroyOnLoadScene = 1;

        internal sealed class SceneInfo
        {
            public int Handle;
            public string Name;
            public int BuildIndex;
        }

        internal sealed class TableEntry
        {
            public string Name;
            public Action Build;
        }

        internal static readonly SortedDictionary<int, TableEntry> s_Table = new SortedDictionary<int, TableEntry>();
        private static readonly List<SceneInfo> s_Scenes = new List<SceneInfo>();
        private static readonly List<Action> s_Pending = new List<Action>();
        private static int s_NextHandle;
        internal static int s_Active;
        internal static int? s_Building;

        internal static void Reset()
        {
            s_Scenes.Clear();
            s_Pending.Clear();
            s_Scenes.Add(new SceneInfo { Handle = DontDestroyOnLoadScene, Name = "DontDestroyOnLoad", BuildIndex = -1 });
            s_NextHandle = DontDestroyOnLoadScene + 1;
            s_Active = 0;
            s_Building = null;
        }

        private static GameObject[] Roots(SceneInfo info)
        {
            return Engine.AllGameObjects().Where(g => g.transform.parent == null && !g.m_IsAsset && g.m_Scene == info.Handle).ToArray();
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            KeyValuePair<int, TableEntry> found = s_Table.FirstOrDefault(e => e.Value.Name == sceneName);
            if (found.Value == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            return LoadSceneAsync(found.Key, mode);
        }

        /// <summary>
        /// A build index missing from s_Table is only met when the queued load runs, where
        /// s_Table[index] throws KeyNotFoundException; Unity instead logs an error and returns null
        /// from this call.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add(() =>
            {
                Load(sceneBuildIndex, mode);
                op.isDone = true;
            });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            SceneInfo info = s_Scenes.LastOrDefault(s => s.Name == sceneName);
            if (info == null) throw new ArgumentException("Scene to unload is invalid");
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add(() =>
            {
                Unload(info);
                op.isDone = true;
            });
            return op;
        }

        /// <summary>Loads and unloads asked for during the last frame take effect at the start of this one.</summary>
        internal static void ProcessPending()
        {
            Action[] pending = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (Action action in pending) action();
        }

        private static void Load(int index, LoadSceneMode mode)
        {
            TableEntry entry = s_Table[index];
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneInfo loaded in s_Scenes.Where(s => s.Handle != DontDestroyOnLoadScene).ToArray()) Unload(loaded);
            }
            SceneInfo info = new SceneInfo { Handle = s_NextHandle++, Name = entry.Name, BuildIndex = index };
            s_Scenes.Add(info);
            if (mode == LoadSceneMode.Single) s_Active = info.Handle;
            s_Building = info.Handle;
            try
            {
                Engine.Defer(entry.Build);
            }
            finally
            {
                s_Building = null;
            }
            Host.Output("[scene] " + index + " " + entry.Name + " loaded" + (mode == LoadSceneMode.Additive ? " (additive)" : string.Empty));
            foreach (GameObject root in Roots(info))
            {
                if (root.activeInHierarchy) Engine.Activate(root);
            }
        }

        private static void Unload(SceneInfo info)
        {
            // A root made or moved to the top while the scene's objects are destroyed goes with them.
            for (GameObject[] roots; (roots = Roots(info)).Length > 0;) foreach (GameObject root in roots) Engine.DestroyNow(root);
            s_Scenes.Remove(info);
            if (s_Active == info.Handle) s_Active = s_Scenes.FirstOrDefault(s => s.Handle != DontDestroyOnLoadScene)?.Handle ?? 0;
        }
    }
}
