/*
 * A switch request records the target virtual camera, sets its priority one above the brain's
 * active camera (or to the configured priority when none is active), and installs the requested
 * blend as the brain's default. A coroutine then waits the blend time, and then for the brain to
 * stop blending, before reporting success. Only one switch is tracked at a time. A new request, or
 * destroying this view, first ends the running switch as interrupted.
 */
using Cinemachine;
using Game.Common;
using TabTale;
using UnityEngine;

namespace Game.CinemaSwitch
{
    /// <summary>
    /// On CinemaSwitchCameraSignal, raises the target camera's priority above the active one. The
    /// outcome is reported on CinemaSwitchCameraEndedSignal as NotEntity, NotTarget, Interrupted or
    /// Success.
    /// </summary>
    public class CinemaSwitchControl : GameView
    {
        #region Inspector Fields

        [SerializeField]
        private CinemachineBrain _cameraEntiry;
        [SerializeField]
        private int _cameraSwitchPriority = 100;

        #endregion


        #region GameView

        /// <summary>
        /// A switch still in progress is reported as interrupted before the base teardown runs.
        /// </summary>
        protected override void OnDestroy()
        {
            if (_currVirtualCamera != null)
            {
                InterruptCameraSwitch();
            }

            base.OnDestroy();
        }

        protected override void AddListeners()
        {
            base.AddListeners();

            SwitchCameraSignal.AddListener(OnSwitchCamera);
        }

        protected override void RemoveListeners()
        {
            SwitchCameraSignal.RemoveListener(OnSwitchCamera);

            base.RemoveListeners();
        }

        #endregion


        #region Public

        public CinemachineBrain CameraEntiry
        {
            get => _cameraEntiry;
            set => _cameraEntiry = value;
        }

        public int CameraSwitchPriority
        {
            get => _cameraSwitchPriority;
            set => _cameraSwitchPriority = value;
        }

        [Inject]
        public CinemaSwitchCameraSignal SwitchCameraSignal { get; set; }

        [Inject]
        public CinemaSwitchCameraEndedSignal SwitchCameraEndedSignal { get; set; }

        #endregion


        private CinemachineVirtualCameraBase _currVirtualCamera;
        private Coroutine _switchCoroutine;

        #region Camera Switch

        /// <summary>
        /// Failures are reported at once without touching the brain: a missing brain gives
        /// NotEntity with the requested camera, and a missing camera gives NotTarget with null.
        /// </summary>
        private void OnSwitchCamera(CinemachineVirtualCameraBase virtualCamera, CinemachineBlendDefinition blend)
        {
            if (_cameraEntiry == null)
            {
                OnSwitchCameraEnded(virtualCamera, CinemaSwitchEndStatus.NotEntity);
                return;
            }

            if (virtualCamera == null)
            {
                OnSwitchCameraEnded(null, CinemaSwitchEndStatus.NotTarget);
                return;
            }

            if (_currVirtualCamera != null)
            {
                InterruptCameraSwitch();
            }

            StartCameraSwitch(virtualCamera, blend);
        }

        /// <summary>
        /// Example: an active camera at priority 10 gives the target 11, so the brain prefers it.
        /// With no active virtual camera, the target gets the configured priority, 100 by default.
        /// </summary>
        private void StartCameraSwitch(CinemachineVirtualCameraBase virtualCamera, CinemachineBlendDefinition blend)
        {
            _currVirtualCamera = virtualCamera;

            var currVirtualCamera = CameraEntiry.ActiveVirtualCamera as CinemachineVirtualCameraBase;
            if (currVirtualCamera != null)
            {
                _currVirtualCamera.Priority = currVirtualCamera.Priority + 1;
            }
            else
            {
                _currVirtualCamera.Priority = _cameraSwitchPriority;
            }

            // Set before the coroutine starts, because WaitForSwitchEnd reads its wait time from
            // the brain's default blend.
            CameraEntiry.m_DefaultBlend = blend;

            _switchCoroutine = StartCoroutine(WaitForSwitchEnd());
        }

        /// <summary>
        /// The field is cleared before dispatch, so a listener that starts a new switch from the
        /// ended signal does not interrupt itself.
        /// </summary>
        private void EndCameraSwitch(bool interrupted)
        {
            CinemachineVirtualCameraBase virtualCamera = _currVirtualCamera;
            _currVirtualCamera = null;

            OnSwitchCameraEnded(virtualCamera, interrupted ? CinemaSwitchEndStatus.Interrupted : CinemaSwitchEndStatus.Success);
        }

        private void InterruptCameraSwitch()
        {
            if (_switchCoroutine != null)
            {
                StopCoroutine(_switchCoroutine);
                _switchCoroutine = null;
            }

            EndCameraSwitch(true);
        }

        /// <summary>
        /// Waits the blend time, then as long as the brain reports blending; a brain destroyed
        /// meanwhile ends the wait. Success is reported only if no interrupt has cleared the
        /// current camera.
        /// </summary>
        private System.Collections.IEnumerator WaitForSwitchEnd()
        {
            yield return new WaitForSeconds(CameraEntiry.m_DefaultBlend.m_Time);
            yield return new WaitWhile(() => _cameraEntiry != null && _cameraEntiry.IsBlending);

            if (_currVirtualCamera != null)
            {
                EndCameraSwitch(false);
            }
        }

        private void OnSwitchCameraEnded(CinemachineVirtualCameraBase virtualCamera, CinemaSwitchEndStatus status)
        {
            SwitchCameraEndedSignal.Dispatch(virtualCamera, status);
        }

        #endregion
    }

    /// <summary>
    /// Carries the target camera and blend to request a switch.
    /// </summary>
    public class CinemaSwitchCameraSignal : strange.extensions.signal.impl.Signal<CinemachineVirtualCameraBase, CinemachineBlendDefinition> { }
    /// <summary>
    /// Carries the camera, or null, and how the switch ended.
    /// </summary>
    public class CinemaSwitchCameraEndedSignal : strange.extensions.signal.impl.Signal<CinemachineVirtualCameraBase, CinemaSwitchEndStatus> { }
}
