/*
 * A button that counts down to the end of the special offer timer and removes itself once that
 * timer is reached. On Start it reads the timer, and if the timer is already reached it destroys
 * itself without showing. Otherwise it plays the show tween, and after that tween ends it starts a
 * coroutine. The coroutine refreshes the label once a second until the target is reached, then
 * hides and destroys the bubble.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;
using System.Collections;
using Game.GLD;

namespace Game.Common
{
	public class SpecialOfferBubble : TallenorUINormalButton
	{
		[Inject] public GLDControl GLDControl { get; set; }

		[SerializeField] private TallenorTweenShowOrHide _entity;
		[SerializeField] private Text _timerText;

		private ITallenorTimerData _timerData;

		protected override void Start()
		{
            base.Start();

			// A timer that has already reached its target means the bubble is removed at once, so
			// Show and its countdown never run.
			if (!InitTimer())
			{
				Clean();
				return;
			}

			Show();
		}

		private void Show()
		{
			// The countdown coroutine starts only after the show tween finishes, because
			// UpdateTimer is passed as its completion callback.
			_entity.Show(UpdateTimer);
		}

		public void Hide()
		{
			_entity.Hide(Clean);
		}

		private void Clean()
		{
			// The countdown loop is stopped before destruction, so it can't write to the label
			// again.
			StopAllCoroutines();
			Destroy(this.gameObject);
		}

		#region Timer

		private bool InitTimer()
		{
			_timerData = GLDControl.TimerUnit.GetTimerData(GLDTimerId.SpecialOfferEnd);
			return !_timerData.IsTargetReached;
		}
		
		private void UpdateTimer()
		{
			StartCoroutine(UpdateTimerAsync());
		}

		private IEnumerator UpdateTimerAsync()
		{
			while (true)
			{
				if (_timerData.IsTargetReached)
				{
					_timerText.text = "00:00";
					Hide();
					yield break;
				}
					
				var remainingTime = _timerData.TargetTime - System.DateTime.Now;

				// Only the Minutes and Seconds components are printed, so hours are dropped. For
				// example, 1:05:30 remaining shows "05:30".
				_timerText.text = $"{remainingTime.Minutes:00}:{remainingTime.Seconds:00}";

				yield return new WaitForSeconds(1.0f);
			}
		}

		#endregion
	}
}
