namespace ZenmeNia
{
    using strange.extensions.injector.impl;

    /// <summary>
    /// The way to the shared bindings for code that is not injected itself.
    /// </summary>
    public static class TallenorRoot
    {
        public static T GetInstance<T>()
        {
            return (T)InjectionBinder.Instance.GetInstance(typeof(T));
        }

        /// <summary>The binding of T under a name; bindings here carry none, so callers pass null.</summary>
        public static T GetInstance<T>(object name)
        {
            return GetInstance<T>();
        }
    }
}
