namespace ZenmeNia
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Game;
    using TabTale;

    /// <summary>
    /// The start module, on the main controller: it binds once per run what every scene's views
    /// inject, and names the scene each scene id enters.
    /// </summary>
    public class TallenorStartModule : TallenorSceneModuleBase
    {
        /// <summary>Each scene id enters the scene of the same name.</summary>
        public Dictionary<TallenorSceneID, string> SceneConfigDataDic { get; } = Enum.GetValues<TallenorSceneID>()
            .Where(sceneID => sceneID != TallenorSceneID.None).ToDictionary(sceneID => sceneID, sceneID => sceneID.ToString());

        protected override void InitSignals()
        {
            base.InitSignals();
            Bind<TallenorUIButtonClickSignal>();
            Bind<TallenorPopupClosedSignal>();
            Bind<TallenorSceneLoadingFinishSignal>();
            Bind<PsdkSessionStartSignal>();
        }

        protected override void InitDatas()
        {
            base.InitDatas();
            GameAudioData audioData = new GameAudioData();
            TallenorAudio.Init(audioData);
            BindValue(audioData);
        }

        protected override void InitObjects()
        {
            base.InitObjects();
            BackButtonService backButtonService = gameObject.AddComponent<BackButtonService>();
            BindValue(backButtonService);
            BindValue<IBackButtonService>(backButtonService);
        }
    }
}
