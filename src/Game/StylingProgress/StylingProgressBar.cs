/*
 * A progress bar that shows a value out of a full value, along with "current/full" text.
 * InitProgress sets the value instantly. UpdateProgress clamps the target and tweens from the
 * current value toward it. When the tween completes, it sets the exact value, raises OnUpdated,
 * and raises OnCompleted the first time the value reaches full.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using System;
using Game.Common;

namespace Game.StylingProgress
{
	public class StylingProgressBar : GameView
	{
		[SerializeField] private UIImageProgressBar			_bar;
		[SerializeField] private Text 						_valueText;
		[SerializeField] private Image 						_icon;
		
		[SerializeField] private int 						_fullValue = 100;
		[SerializeField] private float 						_updateTweenTime = 0.3f;

		private int 										_currValue;
		private bool										_isFull;

		public Image Icon { get { return _icon; } }
		
		public Action 										OnUpdated;
		public Action 										OnCompleted;

		private void UpdateBarValue(float targetValue)
		{
			// Caps the value at full. With full 5, a target of 6 shows as 5/5 and a fill of 1.
			if (targetValue > _fullValue)
			{
				targetValue = _fullValue;
			}

			_bar.Progress = targetValue / _fullValue;
			// The text shows the floor during a tween, so 2.7 displays as "2/5".
			_currValue = Mathf.FloorToInt(targetValue);
			_valueText.text = string.Format("{0}/{1}", _currValue, _fullValue);
		}

		public void InitProgress(int fullValue, int progressValue)
		{
			// Resetting the flag lets OnCompleted fire again after a re-initialisation.
			_isFull = false;

			_fullValue = fullValue;

			UpdateBarValue(progressValue);
		}
		
		public void UpdateProgress(int progressValue)
		{
			TweenBarValue(Mathf.Clamp(progressValue, 0, _fullValue));
		}

		private void TweenBarValue(float progressValue)
		{
			// Cancels any running tween, so a cancelled tween's completion callback never fires
			// and only the latest update reports.
			LeanTween.cancel(this.gameObject);

			LeanTween.value(this.gameObject, UpdateBarValue, _currValue, progressValue, _updateTweenTime).setOnComplete(() =>
			{
				UpdateBarValue(progressValue);
				
				if (OnUpdated != null)
				{
					OnUpdated();
				}

				CheckFull();
			});
		}

		private void CheckFull()
		{
			if (_isFull || _currValue < _fullValue)
			{
				return;
			}

			_isFull = true;

			if (OnCompleted != null)
			{
				OnCompleted();
			}
		}
	}
}
