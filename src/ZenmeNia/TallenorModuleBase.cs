namespace ZenmeNia
{
    using strange.extensions.injector.impl;
    using UnityEngine;

    /// <summary>
    /// A module binds what the views inject. When it wakes it is injected itself, then binds its
    /// signals, data and objects, in that order; when it is destroyed it removes them in reverse.
    /// </summary>
    public class TallenorModuleBase : MonoBehaviour
    {
        protected virtual void Awake()
        {
            InjectionBinder.Instance.Inject(this);
            InitModule();
        }

        protected virtual void OnDestroy()
        {
            CleanModule();
        }

        protected virtual void InitModule()
        {
            InitSignals();
            InitDatas();
            InitObjects();
        }

        protected virtual void CleanModule()
        {
            CleanObjects();
            CleanDatas();
            CleanSignals();
        }

        protected virtual void InitSignals()
        {
        }

        protected virtual void CleanSignals()
        {
        }

        protected virtual void InitDatas()
        {
        }

        protected virtual void CleanDatas()
        {
        }

        protected virtual void InitObjects()
        {
        }

        protected virtual void CleanObjects()
        {
        }

        /// <summary>Binds T, made once on first injection.</summary>
        protected void Bind<T>()
        {
            InjectionBinder.Instance.Bind(typeof(T));
        }

        /// <summary>Binds T to this instance.</summary>
        protected void BindValue<T>(T value)
        {
            InjectionBinder.Instance.Bind(typeof(T), value);
        }

        protected void Unbind<T>()
        {
            InjectionBinder.Instance.Unbind(typeof(T));
        }
    }
}
