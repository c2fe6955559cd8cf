/*
 * Declares the styling signals, which carry the provider on startup and a styling type otherwise,
 * and the abstract base for styling modules.
 */
using UnityEngine;
using ZenmeNia;
using strange.extensions.signal.impl;
using Game.GLD;
namespace Game.Map.Styling
{
    public class MapStylingStartupModuleSignal : Signal<IMapStylingInfoProvider> { }
    public class MapStylingModuleExitedSignal : Signal<GLDStylingType> { }
    public class MapStylingModuleInitedSignal : Signal<GLDStylingType> { }
    public class MapStylingModuleCleanedSignal : Signal<GLDStylingType> { }

    public abstract class MapStylingModuleBase : TallenorModuleBase
    {
        /// <summary>
        /// Anchor transforms assigned from outside. Play and End each take a callback, and End also
        /// takes a complete flag.
        /// </summary>
        public Transform RolePoint { get; set; }
        public Transform CameraPoint { get; set; }
        public RectTransform UIPoint { get; set; }

        [SerializeField] private float _uiEdgeRightWidth;
        public float UIEdgeRightWidth { get { return _uiEdgeRightWidth; } }

        public abstract void Play(System.Action endAction);
        public abstract void End(bool complete, System.Action endAction);
    }
}
