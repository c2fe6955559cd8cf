/*
 * Keeps a record in memory of which map flow is in progress: the entrance id, a record made from
 * the main camera transform, a sub-flow id and a flag for the rank video popup. None of it is
 * written to GLDStateModel, so it is lost when the game restarts. Unregistering by id clears the
 * value only when that id is still the current one. This way a late unregister from an older flow
 * cannot erase a newer registration.
 */
using ZenmeNia;
using Game.Map.Entrance;
using UnityEngine;

namespace Game.GLD
{
    public class GLDMapUnit : GLDControlUnitBase
    {
        protected override string StateKey
        {
            get { return "GLDMapUnit"; }
        }

        protected override void InitConfig()
        {
        }

        protected override void InitState()
        {
        }

        private MapEntranceId _inProgressEntranceId;

        public MapEntranceId InProgressEntranceId
        {
            get { return _inProgressEntranceId;}
        }

        public void RegisterInProgressEntrance(MapEntranceId entranceId)
        {
            // A new registration replaces any earlier one without checking it.
            _inProgressEntranceId = entranceId;
        }

        public void UnRegisterInProgressEntrance(MapEntranceId entranceId)
        {
            if (entranceId != _inProgressEntranceId)
            {
                return;
            }
            _inProgressEntranceId = MapEntranceId.None;
        }

        private TallenorTransformInfo _inProgressMainCameraTransInfo;

        public TallenorTransformInfo InProgressMainCameraTransInfo
        {
            get { return _inProgressMainCameraTransInfo; }
        }

        public void RegisterInProgressCameraTrans(Transform mainCameraTrans)
        {
            // A TallenorTransformInfo is built from the transform at the time of the call. A null
            // transform clears the stored info.
            _inProgressMainCameraTransInfo = mainCameraTrans != null
                ? new TallenorTransformInfo(mainCameraTrans)
                : null;
        }

        public void UnRegisterInProgressCameraTrans()
        {
            _inProgressMainCameraTransInfo = null;
        }

        private GLDMapSubFlowId _inProgressSubFlowId;

        public GLDMapSubFlowId InProgressSubFlowId
        {
            get { return _inProgressSubFlowId; }
        }

        public void RegisterInProgressSubFlow(GLDMapSubFlowId subFlowId)
        {
            _inProgressSubFlowId = subFlowId;
        }

        public void UnRegisterInProgressSubFlow(GLDMapSubFlowId subFlowId)
        {
            if (_inProgressSubFlowId != subFlowId)
            {
                return;
            }
            // Reset to None only when the given sub-flow is still the one registered.
            _inProgressSubFlowId = GLDMapSubFlowId.None;
        }

        /// <summary>
        /// Nothing in this unit resets this flag, so callers must set it back themselves.
        /// </summary>
        public bool IsRankVideoPopupInProgress { get; set; }
    }
}
