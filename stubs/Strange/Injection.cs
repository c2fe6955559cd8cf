// Stand-in for StrangeIoC injection: [Inject] and [PostConstruct], and a shared binder that fills them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>Marks a property or field to be filled from the binder.</summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public sealed class InjectAttribute : Attribute
{
}

/// <summary>Marks a method to call once a bound instance has been injected.</summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class PostConstructAttribute : Attribute
{
}

namespace strange.extensions.injector.impl
{
    public class InjectionException : Exception
    {
        public InjectionException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Bindings by type, shared by every module and view. A type bound without a value is made
    /// once, on first use, then injected itself.
    /// </summary>
    public class InjectionBinder
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static InjectionBinder s_Instance;
        private readonly Dictionary<Type, Func<object>> m_Bindings = new Dictionary<Type, Func<object>>();

        static InjectionBinder()
        {
            UnityEngine.Host.ResetStatics += () => s_Instance = null;
        }

        public static InjectionBinder Instance => s_Instance ?? (s_Instance = new InjectionBinder());

        public void Bind(Type type)
        {
            object instance = null;
            m_Bindings[type] = () =>
            {
                if (instance == null)
                {
                    instance = Activator.CreateInstance(type);
                    Inject(instance);
                }
                return instance;
            };
        }

        public void Bind(Type type, object value)
        {
            m_Bindings[type] = () => value;
        }

        public void Unbind(Type type)
        {
            m_Bindings.Remove(type);
        }

        public object GetInstance(Type type)
        {
            if (!m_Bindings.TryGetValue(type, out Func<object> get))
            {
                throw new InjectionException("No binding for " + type.FullName);
            }
            return get();
        }

        /// <summary>Fills the target's [Inject] members, then calls its [PostConstruct] methods.</summary>
        public void Inject(object target)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                foreach (PropertyInfo p in t.GetProperties(Members | BindingFlags.DeclaredOnly).Where(p => p.IsDefined(typeof(InjectAttribute), true)))
                {
                    p.SetValue(target, GetInstance(p.PropertyType));
                }
                foreach (FieldInfo f in t.GetFields(Members | BindingFlags.DeclaredOnly).Where(f => f.IsDefined(typeof(InjectAttribute), true)))
                {
                    f.SetValue(target, GetInstance(f.FieldType));
                }
            }
            foreach (MethodInfo m in target.GetType().GetMethods(Members).Where(m => m.IsDefined(typeof(PostConstructAttribute), true)))
            {
                m.Invoke(target, null);
            }
        }
    }
}
