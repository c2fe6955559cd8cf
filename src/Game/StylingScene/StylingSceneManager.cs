using Game.GLD;
using Game.Map.Styling;
using Game.StylingProgress;
using strange.extensions.injector.impl;
using UnityEngine;
using ZenmeNia;

namespace Game.StylingScene
{
    /// <summary>
    /// Runs the station of a styling scene (Dressup, Makeup, Hair, Clinic). From the scene id it binds
    /// the scene data and makes the station's module on the scene's points; once the scene is entered
    /// it starts the progress bar and plays the station. When styling completes the complete button
    /// shows: its tap ends the station as complete and goes back to the map, where the new star joins
    /// the star bar. The back button ends the station unfinished and goes back to the map.
    /// </summary>
    public class StylingSceneManager : GameGenericSceneBase
    {
        [SerializeField] private Transform _rolePoint;
        [SerializeField] private Transform _cameraPoint;
        [SerializeField] private RectTransform _uiPoint;
        [SerializeField] private MapStylingCompleteButton _completeButton;

        private StylingSceneData _sceneData;
        private MapStylingModuleBase _stylingModule;
        private bool _isEnding;

        [Inject] public StylingSceneConfigData ConfigData { get; set; }
        [Inject] public StylingProgressInitSignal ProgressInitSignal { get; set; }
        [Inject] public StylingProgresssCompletedSignal ProgresssCompletedSignal { get; set; }

        protected override void OnRegister()
        {
            base.OnRegister();
            StylingSceneItemConfigData sceneConfigData = ConfigData.GetSceneConfigData(gameGlobalData.CurSceneID);
            _sceneData = new StylingSceneData { StylingType = sceneConfigData.StylingType };
            InjectionBinder.Instance.Bind(typeof(StylingSceneData), _sceneData);
            CreateStylingModule(sceneConfigData.ModuleAssetPath);
        }

        protected override void OnUnRegister()
        {
            InjectionBinder.Instance.Unbind(typeof(StylingSceneData));
            base.OnUnRegister();
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            ProgresssCompletedSignal.AddListener(OnProgresssCompleted);
        }

        protected override void RemoveListeners()
        {
            ProgresssCompletedSignal.RemoveListener(OnProgresssCompleted);
            base.RemoveListeners();
        }

        protected override void OnLoadingFinished()
        {
            base.OnLoadingFinished();
            ProgressInitSignal.Dispatch(_sceneData.StylingType);
            if (_stylingModule != null)
            {
                _stylingModule.Play(null);
            }
        }

        protected override void OnButtonClickWithButtonId(TallenorUINormalButton button, TallenorUIButtonID buttonID)
        {
            base.OnButtonClickWithButtonId(button, buttonID);
            switch (buttonID)
            {
                case TallenorUIButtonID.Map_Styling_Complete:
                    EndStyling(true);
                    break;
                case TallenorUIButtonID.Map_Styling_Back:
                    EndStyling(false);
                    break;
            }
        }

        protected override void OnBackButtonClick()
        {
            EndStyling(false);
        }

        /// <summary>
        /// The station's module from its prefab, made under an inactive holder so that it wakes, and
        /// sets itself up on the points, only once it has them.
        /// </summary>
        private void CreateStylingModule(string assetPath)
        {
            if (string.IsNullOrEmpty(assetPath))
            {
                return;
            }

            GameObject holder = new GameObject("StylingModule");
            holder.SetActive(false);
            holder.transform.SetParent(transform, false);
            _stylingModule = TallenorLoad.Instantiate<MapStylingModuleBase>(assetPath, holder.transform, TallenorLoad.TransStayOption.Non);
            _stylingModule.RolePoint = _rolePoint;
            _stylingModule.CameraPoint = _cameraPoint;
            _stylingModule.UIPoint = _uiPoint;
            holder.SetActive(true);
        }

        private void OnProgresssCompleted(GLDStylingType stylingType)
        {
            _completeButton.Show();
        }

        /// <summary>Ends the station once, then enters the map.</summary>
        private void EndStyling(bool complete)
        {
            if (_isEnding)
            {
                return;
            }

            _isEnding = true;
            if (_stylingModule == null)
            {
                EnterMap();
                return;
            }

            _stylingModule.End(complete, EnterMap);
        }

        private void EnterMap()
        {
            TallenorMainController.EnterScene(TallenorSceneID.Map);
        }
    }
}
