/*
 * Receives the styling startup signal and enters the scene named by the provider, holding that
 * provider as the current module.
 */
using TabTale;

namespace Game.Map.Styling
{
    public class MapStylingControl : GameView
    {
        private IMapStylingInfoProvider _currInfoProvider;

        #region Signal Listeners
        
        [Inject] public MapStylingStartupModuleSignal StylingStartupModuleSignal { get; set; }

        protected override void AddListeners()
        {
            base.AddListeners();
            
            StylingStartupModuleSignal.AddListener(OnStartupModule);
        }

        protected override void RemoveListeners()
        {
            StylingStartupModuleSignal.RemoveListener(OnStartupModule);

            base.RemoveListeners();
        }

        private void OnStartupModule(IMapStylingInfoProvider infoProvider)
        {
            LoadCurrModule(infoProvider);
        }

        #endregion

        /// <summary>
        /// Only the first provider handled is loaded. This class never clears _currInfoProvider, so
        /// later startup signals reaching the same instance are ignored.
        /// </summary>
        private void LoadCurrModule(IMapStylingInfoProvider infoProvider)
        {
            if (_currInfoProvider != null)
            {
                return;
            }

            _currInfoProvider = infoProvider;
            ZenmeNia.TallenorMainController.EnterScene(_currInfoProvider.StylingSceneId);
        }
    }
}
