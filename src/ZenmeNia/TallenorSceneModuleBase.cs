namespace ZenmeNia
{
    using Game;

    /// <summary>
    /// A scene's module, on the scene manager's object: it binds itself as the scene module and
    /// adds sub-modules between its data and its objects.
    /// </summary>
    public class TallenorSceneModuleBase : TallenorModuleBase
    {
        public GameGenericSceneBase SceneManager => GetComponent<GameGenericSceneBase>();

        protected override void InitModule()
        {
            InitSignals();
            InitDatas();
            InitSubModules();
            InitObjects();
        }

        protected override void CleanModule()
        {
            CleanObjects();
            CleanSubModules();
            CleanDatas();
            CleanSignals();
        }

        protected override void InitDatas()
        {
            base.InitDatas();
            BindValue<TallenorSceneModuleBase>(this);
        }

        protected override void CleanDatas()
        {
            Unbind<TallenorSceneModuleBase>();
            base.CleanDatas();
        }

        protected virtual void InitSubModules()
        {
        }

        protected virtual void CleanSubModules()
        {
        }

        /// <summary>Adds the module to this object, where it binds its own things, and binds it by its type.</summary>
        protected void BindSubModule<T>() where T : TallenorModuleBase
        {
            BindValue(gameObject.AddComponent<T>());
        }

        /// <summary>Unbinds the module, which removes its own bindings as it is destroyed.</summary>
        protected void UnbindSubModule<T>() where T : TallenorModuleBase
        {
            Unbind<T>();
            DestroyImmediate(GetComponent<T>());
        }
    }
}
