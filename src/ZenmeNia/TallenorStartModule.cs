/*
 * Each of the four init hooks first calls its base version and then adds its own bindings: signal
 * types, data and models, the GLD sub-module, and scene objects. Some objects are bound under two
 * types so that both resolve to one instance. InitObjects ends by starting GLDControl, which it
 * fetches from TallenorRoot.
 */
namespace ZenmeNia
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Game;
    using Game.Common;
    using Game.GLD;
    using TabTale;

    /// <summary>
    /// The start module, on the main controller: it binds once per run what every scene's views
    /// inject, starts the saved progress, and names the scene each scene id enters.
    /// </summary>
    public class TallenorStartModule : TallenorSceneModuleBase
    {
        /// <summary>Each scene id enters the scene of the same name.</summary>
        public Dictionary<TallenorSceneID, string> SceneConfigDataDic { get; } = Enum.GetValues<TallenorSceneID>()
            .Where(sceneID => sceneID != TallenorSceneID.None).ToDictionary(sceneID => sceneID, sceneID => sceneID.ToString());

        /// <summary>
        /// Binds the signal types that views listen to, among them the UI button click the dress-up
        /// first-time flow subscribes to, and the raw touch gestures.
        /// </summary>
        protected override void InitSignals()
        {
            base.InitSignals();
            Bind<TallenorUIButtonClickSignal>();
            Bind<TallenorUIButtonTriggerClickSignal>();
            Bind<TallenorPopupClosedSignal>();
            Bind<TallenorSceneLoadingFinishSignal>();
            Bind<TallenorStoreUpdateStateSignal>();
            Bind<UpdateRvStatusSignal>();
            Bind<PsdkSessionStartSignal>();
            Bind<TapGestureSignal>();
            Bind<DragGestureSignal>();
            Bind<SwipeGestureSignal>();
            Bind<PinchGestureSignal>();
            Bind<TwoFingerDragGestureSignal>();
            Bind<TwistGestureSignal>();
            Bind<DownEventSignal>();
            Bind<UpEventSignal>();
            Bind<SaveImageSignal>();
        }

        protected override void InitDatas()
        {
            base.InitDatas();
            TallenorDebugSettingsData.Load();
            GameAudioData audioData = new GameAudioData();
            // One GameAudioData object is handed to TallenorAudio and also bound, so both use the
            // same instance.
            TallenorAudio.Init(audioData);
            BindValue(audioData);
            StoreConfigData storeConfigData = StoreConfigData.Load();
            // Bound under its class and under ITallenorStoreConfigData, so both requests get this
            // one loaded object.
            BindValue(storeConfigData);
            BindValue<ITallenorStoreConfigData>(storeConfigData);
            Bind<TallenorStoreControl>();
            Bind<TallenorDressStateModel>();
            Bind<GroupItemStateModel>();
            Bind<TallenorGlobalRecordModel>();
            Bind<Game.Role.GameRoleModule>();
            Bind<TallenorRoleControl>();
            // Fresh instances created here and bound under their interfaces only.
            BindValue<IModalityManager>(new ModalityManager());
            BindValue<IRateUsService>(new RateUsService());
            Bind<SoundManager>();
            Bind<GameGlobalData>();
            // Fetches GameGlobalData from TallenorRoot after its Bind above, then binds that same
            // object as TallenorGlobalData as well.
            BindValue<TallenorGlobalData>(TallenorRoot.GetInstance<GameGlobalData>());
        }

        protected override void InitSubModules()
        {
            base.InitSubModules();
            BindSubModule<GLDModule>();
        }

        protected override void InitObjects()
        {
            base.InitObjects();
            // Added as a component on this module's game object, then bound both as its class and
            // as IBackButtonService.
            BackButtonService backButtonService = gameObject.AddComponent<BackButtonService>();
            BindValue(backButtonService);
            BindValue<IBackButtonService>(backButtonService);
            // GLDControl is started last, after every binding in this hook.
            TallenorRoot.GetInstance<GLDControl>().Startup();
        }
    }
}
