// Stand-in for Unity's player loop: lifecycle messages, coroutines, destruction, instantiation and placeholder content.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private const int PlaceholderLevels = 3;

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> s_Destroy = new List<KeyValuePair<Object, float>>();
        internal static readonly Queue<Action> s_Posted = new Queue<Action>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static int s_Deferred;
        private static bool s_InEndOfFrame;
        internal static bool s_Quit;

        internal static int SceneForNewObjects => SceneManagement.SceneManager.s_Building ?? SceneManagement.SceneManager.s_Active;

        internal static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Destroy.Clear();
            s_Posted.Clear();
            s_Deferred = 0;
            s_Quit = false;
            Time.Reset();
            // This reseeds with a fixed 0, so every run draws the same sequence, while Unity seeds
            // Random differently each time the player starts.
            Random.s_Random = new System.Random(0);
            Input.Reset();
            SceneManagement.SceneManager.Reset();
        }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return s_Objects.Where(g => !g.m_Destroyed).ToArray();
        }

        #region Lifecycle

        internal static void Defer(Action build)
        {
            s_Deferred++;
            try
            {
                build();
            }
            finally
            {
                s_Deferred--;
            }
        }

        internal static void ComponentAdded(Component component)
        {
            if (component is Behaviour b) s_Behaviours.Add(b);
            if (s_Deferred == 0 && component.gameObject.activeInHierarchy) ActivateComponent(component);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (s_Deferred > 0) return;
            bool now = go.activeInHierarchy;
            if (!wasActive && now) Activate(go);
            else if (wasActive && !now) Deactivate(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (s_Deferred > 0 || !b.gameObject.activeInHierarchy || !b.m_Awoken) return;
            if (b.enabled) Enable(b);
            else Disable(b);
        }

        /// <summary>Sends OnEnable to a behaviour that has not had it since its last OnDisable.</summary>
        private static void Enable(Behaviour b)
        {
            if (b.m_IsEnabledState) return;
            b.m_IsEnabledState = true;
            Send(b, "OnEnable");
        }

        /// <summary>Sends OnDisable to a behaviour that has had OnEnable.</summary>
        private static void Disable(Behaviour b)
        {
            if (!b.m_IsEnabledState) return;
            b.m_IsEnabledState = false;
            Send(b, "OnDisable");
        }

        /// <summary>Sends Awake and OnEnable through a hierarchy that has just become active.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                ActivateComponent(c);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
            }
        }

        private static void ActivateComponent(Component c)
        {
            if (!(c is Behaviour b) || b.m_Destroyed) return;
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy) Enable(b);
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Behaviour b) Disable(b);
                if (c is MonoBehaviour mb) StopCoroutines(mb, r => true);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf) Deactivate(child.gameObject);
            }
        }

        /// <summary>Calls a message method found by name on the behaviour's type, private or not.</summary>
        internal static void Send(Behaviour target, string message, params object[] args)
        {
            MethodInfo method = FindMessage(target.GetType(), message);
            if (method == null) return;
            try
            {
                object result = method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
                // Any message that returns an IEnumerator starts a coroutine here, while Unity
                // does this for Start but logs an error for an Awake or Update written as a
                // coroutine.
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static MethodInfo FindMessage(Type type, string message)
        {
            if (!s_Messages.TryGetValue(type, out Dictionary<string, MethodInfo> methods))
            {
                s_Messages[type] = methods = new Dictionary<string, MethodInfo>();
            }
            if (!methods.TryGetValue(message, out MethodInfo found))
            {
                for (Type t = type; found == null && t != typeof(Behaviour); t = t.BaseType)
                {
                    found = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                }
                methods[message] = found;
            }
            return found;
        }

        internal static void SendToAll(string message, params object[] args)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_IsEnabledState && !b.m_Destroyed) Send(b, message, args);
            }
        }

        #endregion

        #region Frame

        /// <summary>One frame: posted device callbacks, scene loads, Start, Update, coroutines, LateUpdate, destruction, end of frame.</summary>
        internal static void Frame(float step)
        {
            Time.Advance(step);
            Input.BeginFrame();
            for (int n = s_Posted.Count; n > 0; n--) s_Posted.Dequeue()();
            SceneManagement.SceneManager.ProcessPending();
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Started && b.m_IsEnabledState && !b.m_Destroyed)
                {
                    b.m_Started = true;
                    Send(b, "Start");
                }
            }
            // No FixedUpdate or physics step comes before Update, while Unity's loop sends
            // FixedUpdate and resumes WaitForFixedUpdate coroutines at that point.
            UpdateAll("Update");
            ResumeCoroutines(false);
            UpdateAll("LateUpdate");
            foreach (KeyValuePair<Object, float> entry in s_Destroy.ToArray())
            {
                if (entry.Value > Time.time) continue;
                s_Destroy.Remove(entry);
                DestroyNow(entry.Key);
            }
            s_InEndOfFrame = true;
            ResumeCoroutines(true);
            s_InEndOfFrame = false;
        }

        private static void UpdateAll(string message)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started && b.m_IsEnabledState && !b.m_Destroyed) Send(b, message);
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Owner == (object)owner && match(c)) c.Stop();
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (!c.m_Done && IsReady(c, endOfFrame)) Step(c);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        private static bool IsReady(Coroutine c, bool endOfFrame)
        {
            switch (c.m_Wait)
            {
                case WaitForEndOfFrame _:
                    return endOfFrame && (c.m_WaitFrame < Time.frameCount || !c.m_WaitInEndOfFrame);
                case Coroutine inner:
                    return !endOfFrame && inner.m_Done;
                case AsyncOperation op:
                    return !endOfFrame && op.isDone;
                case WaitForSeconds _:
                    return !endOfFrame && c.m_WaitFrame < Time.frameCount && Time.time >= c.m_WaitUntil;
                default:
                    return !endOfFrame && c.m_WaitFrame < Time.frameCount;
            }
        }

        /// <summary>Runs a coroutine to its next yield and records what it waits for.</summary>
        private static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || c.m_Done)
            {
                c.m_Done = true;
                return;
            }
            object wait = c.m_Routine.Current;
            c.m_WaitFrame = Time.frameCount;
            c.m_WaitInEndOfFrame = s_InEndOfFrame;
            if (wait is IEnumerator nested) wait = StartCoroutine(c.m_Owner, nested);
            else if (wait is WaitForSeconds seconds) c.m_WaitUntil = Time.time + seconds.m_Seconds;
            c.m_Wait = wait;
        }

        #endregion

        #region Destruction

        internal static void ScheduleDestroy(Object obj, float when)
        {
            s_Destroy.Add(new KeyValuePair<Object, float>(obj, when));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                DestroyTree(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b) Disable(b);
                DestroyComponent(c);
                c.gameObject.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        /// <summary>A parent's components go before its children, so a child moved away in OnDestroy stays, and one moved in meanwhile goes too.</summary>
        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
            for (Transform child; (child = go.transform.m_Children.Find(t => !t.gameObject.m_Destroyed)) is object;) DestroyTree(child.gameObject);
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        private static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.m_Awoken) Send(b, "OnDestroy");
                s_Behaviours.Remove(b);
            }
            if (c is MonoBehaviour mb) StopCoroutines(mb, r => true);
            c.m_Destroyed = true;
        }

        #endregion

        #region Instantiate and placeholders

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = null;
            Defer(() =>
            {
                root = CopyTree(source, map);
                root.name = source.name + "(Clone)";
                foreach (KeyValuePair<object, object> pair in map.ToArray())
                {
                    if (pair.Key is Component from) CopyFields(from, pair.Value, from.GetType(), map, 0);
                }
                if (parent != null)
                {
                    root.transform.SetParent(parent, false);
                    if (worldPositionStays)
                    {
                        root.transform.position = source.transform.position;
                        root.transform.rotation = source.transform.rotation;
                    }
                }
            });
            if (root.activeInHierarchy && s_Deferred == 0) Activate(root);
            return original is Component ? (Object)map[original] : root;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            go.layer = source.layer;
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.m_PlaceholderDepth = source.m_PlaceholderDepth;
            if (source.transform is RectTransform) go.ReplaceTransform(new RectTransform());
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                if (copy is Behaviour b) s_Behaviours.Add(b);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(childCopy.transform);
            }
            return go;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
            }
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(type)) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        /// <summary>Objects inside the copied hierarchy map to their copies; lists, arrays and serializable classes are copied.</summary>
        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || depth > 10) return value;
            if (value is Object o) return map.TryGetValue(o, out object copy) ? copy : o;
            Type type = value.GetType();
            if (value is Array array)
            {
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return result;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList result = (IList)Activator.CreateInstance(type);
                foreach (object item in list) result.Add(CopyValue(item, map, depth + 1));
                return result;
            }
            if (type.IsClass && type != typeof(string) && (type.Attributes & TypeAttributes.Serializable) != 0 && !(value is IDictionary))
            {
                object result = Activator.CreateInstance(type, true);
                CopyFields(value, result, type, map, depth + 1);
                return result;
            }
            // A Dictionary, or a class not marked [Serializable], comes back as the same instance,
            // so the clone and the original share it, while Unity does not serialize these and its
            // clone keeps the field's initial value.
            return value;
        }

        /// <summary>
        /// Gives a new component's serialized strings and collections their empty values, as Unity's
        /// serializer does. On content that stands for a wired asset (depth 0 or more) it also fills
        /// the unset references with blank objects of their declared type, a few levels deep.
        /// </summary>
        internal static void FillPlaceholders(Component component, int depth)
        {
            foreach (FieldInfo f in SerializedFields(component.GetType()))
            {
                Type type = f.FieldType;
                object value = f.GetValue(component);
                if (type == typeof(string) && value == null) f.SetValue(component, string.Empty);
                else if (value == null && (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))))
                {
                    f.SetValue(component, type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
                }
                if (depth < 0 || depth >= PlaceholderLevels || !typeof(Object).IsAssignableFrom(type) || type.IsAbstract || (value is Object o && o != null)) continue;
                f.SetValue(component, Blank(type, f.Name, component.transform, depth + 1));
            }
        }

        private static Object Blank(Type type, string name, Transform parent, int depth)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject child = new GameObject(name);
                child.m_PlaceholderDepth = depth;
                // A reference named as a prefab stands for an asset, not for an object in the scene.
                if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0) child.m_IsAsset = true;
                else child.transform.SetParent(parent, false);
                if (type == typeof(GameObject)) return child;
                return child.AddComponent(type);
            }
            Object asset = NewAsset(type);
            asset.name = name;
            return asset;
        }

        /// <summary>A new, unnamed asset of the type: a ScriptableObject made as Unity makes one, any other through its constructor.</summary>
        internal static Object NewAsset(Type type)
        {
            return type == typeof(ScriptableObject) || type.IsSubclassOf(typeof(ScriptableObject))
                ? ScriptableObject.CreateInstance(type)
                : (Object)Activator.CreateInstance(type, true);
        }

        #endregion
    }
}
