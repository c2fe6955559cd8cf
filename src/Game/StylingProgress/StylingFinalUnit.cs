/*
 * Runs the final-star sequence over a progress bar. ShowStar spawns a star, lets it fall, shows
 * the bar behind a dimming mask, and flies the star into the bar icon. It then adds one to the
 * bar, plays the icon effects and destroys the star. When the bar tween finishes, it waits 0.5 s,
 * hides the bar and invokes OnUpdated. Init must run first to set the bar's values and hook its
 * callback, and Clean removes the star and hides the bar.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;
using System;

namespace Game.StylingProgress
{
	public class StylingFinalUnit : MonoBehaviour
	{
		[SerializeField] private TallenorTweenShowOrHide			_barEntity;
		[SerializeField] private Image							_maskImage;
		[SerializeField] private StylingProgressBar				_bar;

		/// <summary>
		/// A local count of the bar value. Each landed star adds one, and the total is sent to the
		/// bar, which clamps it to the full value.
		/// </summary>
		private int												_barProgress;
		private IEnumerator                                     _barEnumerator;

		[SerializeField] private StylingFinalStar				_starPrefab;
		private StylingFinalStar								_star;

		public Action 											OnUpdated;
		
		public void Init(int barFullValue, int progressValue)
		{
			ActivateBar(false);
			InitBarProgress(barFullValue, progressValue);
		}

		public void Clean()
		{
			CleanStar();
			ActivateBar(false);
		}

		private void Finish()
		{
			if (OnUpdated != null)
			{
				OnUpdated();
			}
		}

		#region Bar

		private void ActivateBar(bool active)
		{
			_barEntity.gameObject.SetActive(active);
			_maskImage.gameObject.SetActive(active);
		}

		private void ShowBar()
		{
			ActivateBar(true);
			// Dims the background to 65% opacity behind the bar.
			FadeMask(0.65f);
			_barEntity.Show();
		}

		private void HideBar(Action endAction)
		{
			FadeMask(0.0f);
			_barEntity.Hide(() => 
			{
				ActivateBar(false);

				if (endAction != null)
				{
					endAction();
				}
			});
		}

		private bool BarIsShowed { get { return _barEntity.IsShowed; } }

		private void FadeMask(float alpha)
		{
			// The mask fade uses the bar's show time, so it runs in step with the bar tween.
			_maskImage.CrossFadeAlpha(alpha, _barEntity.showTime, false);
		}

		private void InitBarProgress(int fullValue, int progressValue)
		{
			_barProgress = progressValue;
			_bar.InitProgress(fullValue, _barProgress);
			// This assignment replaces any handler already set on the bar's OnUpdated.
			_bar.OnUpdated = OnBarUpdated;
		}

		private void UpdateBar(int progress)
		{
			_barProgress += progress;
			_bar.UpdateProgress(_barProgress);
		}

		private void OnBarUpdated()
		{
			// The 0.5 s pause keeps the updated bar visible before it hides and reports through
			// Finish.
			StartCoroutine(TallenorWait.WaitForTime(0.5f, () => HideBar(Finish)));
		}

		private void ShowStarEffect()
		{
			var effect = _bar.Icon.GetComponentInChildren<ParticleSystem>();
			if (effect != null)
			{
				effect.Play();
			}

			var anim = _bar.Icon.GetComponentInChildren<Animation>();
			if (anim != null)
			{
				anim.Play();
			}
		}

		#endregion

		#region Star
		
		public void ShowStar(Vector3 startPos)
		{
			// Only one star is active at a time. A new call stops any flight in progress and
			// destroys the previous star.
			CleanStar();

			_star = GenerateStar(startPos);
			
			StartCoroutine(FlyStar(_star));
		}

		private void CleanStar()
		{
			// With no star alive nothing is stopped, so a pending delayed hide started from
			// OnBarUpdated keeps running.
			if (_star == null)
			{
				return;
			}

			StopAllCoroutines();
			DestroyStar(_star);
		}
		
		private StylingFinalStar GenerateStar(Vector3 startPos)
		{
			var star = TallenorLoad.Instantiate<StylingFinalStar>(_starPrefab.gameObject, this.transform, TallenorLoad.TransStayOption.Local);
			star.StartPos = startPos;
			star.FlyTarget = _bar.Icon.rectTransform;
			star.Init();

			return star;
		}

		private void DestroyStar(StylingFinalStar star)
		{
			Destroy(star.gameObject);

			// The field is cleared only when it still refers to this star, so an older star never
			// clears a newer one.
			if (star == _star)
			{
				_star = null;
			}
		}

		private void OnStarFlyEnded(StylingFinalStar star)
		{
			TallenorAudio.PlaySound("button_click_04");

			UpdateBar(1);
			ShowStarEffect();

			DestroyStar(star);
		}

		private IEnumerator FlyStar(StylingFinalStar star)
		{
			TallenorAudio.PlaySound("button_click_01");

			yield return star.Fall();

			ShowBar();

            // Waits for the bar's show tween to report shown, then waits a further 0.1 s before
            // the star leaves.
            yield return new WaitUntil(() => BarIsShowed);
			yield return new WaitForSeconds(0.1f);


			yield return star.Fly();

			OnStarFlyEnded(star);
		}

		#endregion
	}
}
