// Stand-in for Unity's Resources: assets with a file under Resources/ load from it (a prefab's file describes its components, values and children); any other asset is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        static Resources()
        {
            Host.ResetStatics += s_Loaded.Clear;
        }

        internal static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject));
        }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (!s_Loaded.TryGetValue(key, out Object asset) || asset == null)
            {
                s_Loaded[key] = asset = Create(path, type);
            }
            return asset;
        }

        /// <summary>Every asset under the path: one per file in that folder, or the file itself; none without files.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Folder, path);
            IEnumerable<string> names = Directory.Exists(folder)
                ? Directory.GetFiles(folder).Select(f => path + "/" + Path.GetFileNameWithoutExtension(f))
                : FindFile(path) != null ? new[] { path } : new string[0];
            return names.Distinct().Select(Load<T>).ToArray();
        }

        /// <summary>Drops a loaded asset; the next Load of its path makes it afresh.</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (string key in s_Loaded.Where(entry => entry.Value == assetToUnload).Select(entry => entry.Key).ToList())
            {
                s_Loaded.Remove(key);
            }
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true };
        }

        private static Object Create(string path, Type type)
        {
            string name = Path.GetFileName(path);
            string file = FindFile(path);
            if (file != null && type == typeof(TextAsset)) return new TextAsset(File.ReadAllText(file)) { name = name };
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = Host.SceneObject(name);
                prefab.m_IsAsset = true;
                if (file != null)
                {
                    Build(prefab, JsonUtility.FromJson<PrefabDescription>(File.ReadAllText(file)));
                }
                return type == typeof(GameObject) ? prefab : prefab.GetComponent(type) ?? prefab.AddComponent(type);
            }
            Object asset = Engine.NewAsset(type);
            if (file != null && file.EndsWith(".json")) JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            asset.name = name;
            return asset;
        }

        /// <summary>
        /// A prefab's file under Resources: the components of its root by full type name, the
        /// serialized values the prefab sets on them, its children (each described the same way,
        /// with its name; a child named as a blank reference the components made describes that
        /// one), fields (one, an array or a list) of its components that refer to children, by name (or,
        /// failing that, to a child of one of its parents, already described), and whether it starts active.
        /// </summary>
        private sealed class PrefabDescription
        {
            public string name = string.Empty;
            public string[] components = new string[0];
            public JsonElement values;
            public PrefabDescription[] children = new PrefabDescription[0];
            public Dictionary<string, string[]> refs = new Dictionary<string, string[]>();
            public bool active = true;
        }

        private static void Build(GameObject go, PrefabDescription description)
        {
            foreach (string component in description.components)
            {
                go.AddComponent(TypeNamed(component));
            }
            foreach (PrefabDescription child in description.children)
            {
                GameObject childObject = go.transform.Find(child.name)?.gameObject;
                if (childObject == null)
                {
                    childObject = Host.SceneObject(child.name, go.transform);
                }
                Build(childObject, child);
            }
            foreach (Component component in go.GetComponents<Component>())
            {
                if (description.values.ValueKind == JsonValueKind.Object) JsonUtility.FromJsonOverwrite(description.values.GetRawText(), component);
                foreach (FieldInfo field in Engine.SerializedFields(component.GetType()).Where(f => description.refs.ContainsKey(f.Name)))
                {
                    bool isList = field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>);
                    Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : isList ? field.FieldType.GetGenericArguments()[0] : field.FieldType;
                    object[] targets = description.refs[field.Name].Select(n => FindFrom(go.transform, n).gameObject)
                        .Select(c => type == typeof(GameObject) ? (object)c : c.GetComponent(type)).ToArray();
                    Array array = Array.CreateInstance(type, targets.Length);
                    Array.Copy(targets, array, targets.Length);
                    field.SetValue(component, field.FieldType.IsArray ? array : isList ? Activator.CreateInstance(field.FieldType, (object)array) : targets[0]);
                }
                DropReplacedBlanks(go, component, description.values);
            }
            go.SetActive(description.active);
        }

        /// <summary>The object at the path below t, or else below its nearest parent that has one.</summary>
        private static Transform FindFrom(Transform t, string path)
        {
            return t.Find(path) ?? FindFrom(t.parent, path);
        }

        /// <summary>A blank the component was given for a reference goes once the prefab's values or refs set that reference elsewhere, or to none (null).</summary>
        private static void DropReplacedBlanks(GameObject go, Component component, JsonElement values)
        {
            foreach (FieldInfo field in Engine.SerializedFields(component.GetType()).Where(f => typeof(Object).IsAssignableFrom(f.FieldType)))
            {
                Transform blank = go.transform.Find(field.Name);
                Object value = field.GetValue(component) as Object;
                bool none = values.ValueKind == JsonValueKind.Object && values.TryGetProperty(field.Name, out JsonElement set) && set.ValueKind == JsonValueKind.Null;
                if (blank != null && (none || value != null && value != blank.gameObject && !(value is Component c && c.gameObject == blank.gameObject)))
                {
                    Engine.DestroyNow(blank.gameObject);
                }
            }
        }

        /// <summary>A type by its full name, from any loaded assembly.</summary>
        internal static Type TypeNamed(string fullName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).First(t => t != null);
        }

        private static string FindFile(string path)
        {
            string full = Path.Combine(Folder, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault();
        }
    }
}
