/*
 * Drives one star through a timed sequence: it falls, then idles while blinking and shaking at
 * random moments, then flies along a tween to a target RectTransform, and finally raises
 * OnFlyEnded. Update moves the sequence on whenever _statusInterval runs out, and each step sets
 * the wait for the next one. A click skips straight to the flight, while a drag only raises
 * OnPassed and leaves the owner to decide what flies.
 */
using ZenmeNia;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.StylingProgress
{
    public class StylingStepStar : MonoBehaviour, IPointerClickHandler, IDragHandler
    {
        #region Variables

        [SerializeField]
        private float _fallTime = 2.7f;
        [SerializeField]
        private float _idleTime = 2.7f;
        [SerializeField]
        private Vector2 _shakeIntervalRange = new Vector2(2, 4);
        [SerializeField] private float _flyTime = 0.8f;
        [SerializeField] private Vector3 _flyEndScale = new Vector3(0.48f, 0.48f, 1);

        private float _statusInterval;

        [SerializeField]
        private Animation _entityAnim;

        [SerializeField]
        private int _progress;

        #endregion

        #region Properties & Events

        private Status _status;

        [SerializeField]
        private ParticleSystem _blinkEffect;
        /// <summary>
        /// Seconds until the next GoldPunch. It only counts down while idle, and it is redrawn from
        /// _shakeIntervalRange on entering Idle and after each punch.
        /// </summary>
        private float _idleShakeInterval;

        public int Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                _progress = value;
            }
        }

        #endregion

        #region Unity

        void Update()
        {
            UpdateStatus();
            Shake();
        }

        #endregion

        #region Public
        #endregion

        #region Helpers

        void UpdateStatus()
        {
            // While time remains nothing else happens, so with _fallTime 2.7 the fall lasts about
            // 2.7 s of frames before Idle starts.
            if (_statusInterval > 0)
            {
                _statusInterval -= Time.deltaTime;
                return;
            }

            // End has no case, so once the star reaches End it stays there and OnFlyEnded fires
            // only once.
            switch (_status)
            {
                case Status.None:
                    Fall();
                    break;
                case Status.Fall:
                    Idle();
                    break;
                case Status.Idle:
                    Fly();
                    break;
                case Status.Fly:
                    End();
                    break;
            }
        }

        void Fall()
        {
            _status = Status.Fall;
            _entityAnim.Play("GoldMove");
            ZenmeNia.TallenorAudio.PlaySound("button_click_05", false);

            _statusInterval = _fallTime;
        }

        void Idle()
        {
            _status = Status.Idle;
            _blinkEffect.Play();
            _statusInterval = _idleTime;

            ResetShakeInterval();
        }

        void Shake()
        {
            if (_status != Status.Idle)
                return;

            if (_idleShakeInterval > 0)
            {
                _idleShakeInterval -= Time.deltaTime;
                return;
            }

            _entityAnim.Play("GoldPunch");

            ResetShakeInterval();
        }

        void ResetShakeInterval()
        {
            _idleShakeInterval = UnityEngine.Random.Range(_shakeIntervalRange.x, _shakeIntervalRange.y);
        }

        [Header("Fly")]
        [SerializeField]
        private RectTransform _flyTarget;

        public RectTransform FlyTarget
        {
            get
            {
                return _flyTarget;
            }
            set
            {
                _flyTarget = value;
            }
        }
        /// <summary>
        /// This relies on the enum order: Fly and End are the only values at or past Fly, so both
        /// block a second flight and a drag report.
        /// </summary>
        bool AlreadyFlying => (int)_status >= (int)Status.Fly;

        public void Fly()
        {
            // The guard lets clicks, drags and the owner call this at any time; a star already
            // flying keeps its first tween and timer.
            if (AlreadyFlying)
                return;

            _status = Status.Fly;
            _statusInterval = _flyTime;

            _entityAnim.Stop();
            FlyToTarget(_flyTime);
            ZenmeNia.TallenorAudio.PlaySound("button_click_06", false);
        }

        void FlyToTarget(float time)
        {
            // Cancels tweens still running on the entity so that two moves or two scales do not
            // run at once.
            LeanTween.cancel(_entityAnim.gameObject);

            Vector3[] path = new Vector3[4];

            path[0] = _entityAnim.transform.localPosition;
            // Converts the target's world position into this star's local space, which matches the
            // entity's localPosition when the entity's parent is this transform.
            path[3] = transform.InverseTransformPoint(_flyTarget.position);
            // Both inner points sit at the midpoint, so all four points lie on one line and the
            // path is straight.
            path[1] = Vector3.Lerp(path[0], path[3], 0.5f);
            path[2] = path[1];

            LeanTween.moveLocal(_entityAnim.gameObject, path, time);
            LeanTween.scale(_entityAnim.gameObject, _flyEndScale, time);
        }

        void End()
        {
            _status = Status.End;

            if (OnFlyEnded != null)
                OnFlyEnded(this);
        }

        #endregion

        public Action<StylingStepStar> OnFlyEnded;

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            Fly();
        }

        public Action<StylingStepStar> OnPassed;

        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            // Stars already in flight stay quiet, so dragging across them does not trigger the
            // owner again.
            if (AlreadyFlying)
                return;

            if (OnPassed != null)
                OnPassed(this);
        }

        private enum Status
        {
            None,
            Fall,    //fall
            Idle,      //idle
            Fly,       //fly
            End
        }
    }
}
