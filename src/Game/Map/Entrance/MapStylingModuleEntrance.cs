/*
 * Turns entering this entrance into starting a styling module. Enter runs the base entry, then by
 * default dispatches the startup signal with this object as provider of the scene id to load. When
 * a styling module reports that it exited, only an exit for this entrance's styling type ends the
 * entrance through OnExited.
 */
using ZenmeNia;
using Game.GLD;
using Game.Map.Styling;
using UnityEngine;
namespace Game.Map.Entrance
{
    public class MapStylingModuleEntrance : MapStylingEntranceBase, IMapStylingInfoProvider
    {
        [SerializeField] private TallenorSceneID _stylingSceneId;
        public TallenorSceneID StylingSceneId { get { return _stylingSceneId; } }

        [Inject] public MapStylingStartupModuleSignal StylingStartupModuleSignal { get; set; }
        [Inject] public MapStylingModuleExitedSignal StylingModuleExitedSignal { get; set; }
        protected override void AddListeners()
        {
            base.AddListeners();
            StylingModuleExitedSignal.AddListener(OnStylingModuleExited);
        }

        protected override void RemoveListeners()
        {
            StylingModuleExitedSignal.RemoveListener(OnStylingModuleExited);
            base.RemoveListeners();
        }

        public override void Enter()
        {
            base.Enter();
            StartLoadingToEnter();
        }

        /// <summary>
        /// Overridable, so a subclass can replace this step or call StartupStylingModule later.
        /// </summary>
        protected virtual void StartLoadingToEnter()
        {
            StartupStylingModule();
        }

        protected void StartupStylingModule()
        {
            StylingStartupModuleSignal.Dispatch(this);
        }

        protected void OnStylingModuleExited(GLDStylingType moduleStylingType)
        {
            if (moduleStylingType != StylingType)
            {
                return;
            }

            OnExited();
        }
    }
}
