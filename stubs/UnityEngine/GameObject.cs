// Stand-in for Unity's GameObject: components, active state, tags, layers and lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal int m_Scene;
        /// <summary>At 0 or more this object stands for wired content: added components get blank references.</summary>
        internal int m_PlaceholderDepth = -1;

        /// <summary>
        /// This is a plain field with no range check, while Unity's layer property rejects values
        /// outside 0 to 31 and logs an error.
        /// </summary>
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            m_Scene = Engine.SceneForNewObjects;
            transform = new Transform();
            Attach(transform);
            Engine.Register(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject => this;

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy => !m_Destroyed && ActiveInChain && !transform.root.gameObject.m_IsAsset;

        /// <summary>Active itself and through all its parents, whether or not it is in a scene.</summary>
        internal bool ActiveInChain => m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.ActiveInChain);

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (!(transform is RectTransform) && type == typeof(RectTransform)) ReplaceTransform(new RectTransform());
                return transform;
            }
            if ((typeof(UI.Graphic).IsAssignableFrom(type) || type == typeof(Canvas) || type == typeof(UI.ScrollRect) || type == typeof(UI.GridLayoutGroup)) && !(transform is RectTransform))
            {
                ReplaceTransform(new RectTransform());
            }
            // Other [RequireComponent] types are not added and [DisallowMultipleComponent] is not
            // checked, while Unity adds each required component first and refuses a duplicate.
            Component component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            Engine.FillPlaceholders(component, m_PlaceholderDepth);
            Engine.ComponentAdded(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
        }

        internal void ReplaceTransform(Transform replacement)
        {
            Transform old = transform;
            replacement.m_GameObject = this;
            replacement.CopyFrom(old);
            m_Components[m_Components.IndexOf(old)] = replacement;
            transform = replacement;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t && !c.m_Destroyed) return t;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return m_Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_Destroyed);
        }

        public T[] GetComponents<T>()
        {
            return m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            if (includeInactive || ActiveInChain) CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (includeInactive || child.gameObject.m_ActiveSelf) CollectInChildren(child.gameObject, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects are searched too, while Unity's GetComponentInParent by default
            // skips components on inactive GameObjects.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }
    }
}
