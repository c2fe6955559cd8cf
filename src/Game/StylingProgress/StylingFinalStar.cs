/*
 * Animates one star in three calls. Init places it at StartPos in world space and hides its light
 * by scaling it to zero. Fall moves it locally to _fallPos with an overshoot, enlarges it, spins
 * the icon and grows the light. Fly spins the icon back, shrinks the light and the star, and moves
 * the star along a curve to FlyTarget. Fall and Fly are coroutines that callers chain with yield
 * return.
 */
using UnityEngine;
using ZenmeNia;
using System.Collections;

namespace Game.StylingProgress
{
	public class StylingFinalStar : MonoBehaviour
    {
        [SerializeField] private RectTransform          _iconTrans;
        [SerializeField] private RectTransform          _lightEffectTrans;
		[SerializeField] private ParticleSystem			_starEffect;

		[SerializeField] private Vector3 				_startPos;
		public Vector3 StartPos { get { return _startPos; } set { _startPos = value; } }
		
		[SerializeField] private RectTransform			_flyTarget;
		public RectTransform FlyTarget { get { return _flyTarget; } set { _flyTarget = value; } }

		[SerializeField] private Vector3				_fallPos = new Vector3(-30, 0, 0);
		[SerializeField] private float					_fallTime = 1.0f;
		[SerializeField] private float					_fallEffectStartTime = 0.1f;
		[SerializeField] private float					_fallEffectDurationTime = 0.3f;

		[SerializeField] private float					_flyTime = 0.65f;

        public void Init()
        {
            this.transform.position = _startPos;
            _lightEffectTrans.transform.localScale = Vector3.zero;
        }

		public IEnumerator Fall()
        {
			LeanTween.moveLocalX(this.gameObject, _fallPos.x, _fallTime);
			// Only the Y move uses ease-out-back, so the overshoot is vertical.
			LeanTween.moveLocalY(this.gameObject, _fallPos.y, _fallTime).setEaseOutBack();
            // The star grows to 1.5 over 66% of the fall time, which is 0.66 s with the default
            // 1.0 s.
            LeanTween.scale(this.gameObject, new Vector3(1.5f, 1.5f, 1.0f), _fallTime * 0.66f);
            LeanTween.rotateZ(_iconTrans.gameObject, 144.0f, _fallTime);

            yield return new WaitForSeconds(_fallEffectStartTime);

            LeanTween.scale(_lightEffectTrans.gameObject, Vector3.one, _fallEffectDurationTime);

            // With the defaults the coroutine waits 0.1 s and then 1.0 - 0.3 - 0.2 = 0.5 s. It
            // returns about 0.6 s in, before the 1 s move tweens finish.
            yield return new WaitForSeconds(_fallTime - _fallEffectDurationTime - 0.2f);
        }

		public IEnumerator Fly()
		{
            if (_starEffect != null)
            {
                _starEffect.Play();
            }

			yield return new WaitForSeconds(0.02f);

            LeanTween.rotateZ(_iconTrans.gameObject, 0.0f, _flyTime);
            LeanTween.scale(_lightEffectTrans.gameObject, Vector3.zero, _flyTime * 0.8f);

            var startPos = this.transform.position;
            var endPos = _flyTarget.position;
			// The middle point lies 66% of the way in x but only 30% in y. For example, start
			// (0,0) and end (100,100) give (66,30), so the path bends.
			var middlePosX = Mathf.Lerp(startPos.x, endPos.x, 0.66f);
			var middlePosY = Mathf.Lerp(startPos.y, endPos.y, 0.3f);
			// The start and end are listed twice because a LeanTween spline treats its first and
			// last points as control points. Repeating them makes the curve begin and end exactly
			// on those positions.
			var path = new Vector3[]
            {
                startPos,
                startPos,
            	new Vector3(middlePosX, middlePosY, 0.0f),
                endPos,
                endPos
            };
			
			LeanTween.moveSpline(this.gameObject, path, _flyTime);
            // Shrinks the star back from the 1.5 scale reached in Fall.
            LeanTween.scale(this.gameObject, Vector3.one, _flyTime);

			yield return new WaitForSeconds(_flyTime);
		}
	}
}
