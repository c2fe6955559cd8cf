/*
 * Pause popup for the contest replay. ShowPopup sets Time.timeScale to 0, pauses all audio and
 * scales the panel in on unscaled time, because scaled tweens do not advance at time scale 0.
 * Resume, close and back scale the panel out, then restore time and audio. The map button closes
 * the popup and calls the action set through SetMapAction.
 */
using System;
using ZenmeNia;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Replay
{
	public class ContestReplayPause : GameBackView
	{
		[SerializeField]
		private GameObject m_ScaleParent;

		[SerializeField]
		private GameObject m_PauseButton;

		[SerializeField]
		private TallenorUINormalButton m_ButtonMap;

		[SerializeField]
		private TallenorUINormalButton m_ButtonResume;

		[SerializeField]
		private TallenorUINormalButton m_ButtonClose;

		private float mNormalAniTime = 0.5f;

		private Action OnMapAction;

		public void SetMapAction(Action action)
		{
			OnMapAction = action;
		}

		protected override void Start()
		{
			base.Start();
			// Time is also frozen when the popup first starts, before any ShowPopup call.
			Time.timeScale = 0f;
			m_ButtonMap.OnClickEvent += delegate
			{
				GoMap();
			};
			m_ButtonResume.OnClickEvent += delegate
			{
				ResumeGame();
			};
			m_ButtonClose.OnClickEvent += delegate
			{
				ResumeGame();
			};
		}

		private void GoMap()
		{
			ClosePopup();
			if (OnMapAction != null)
			{
				// The pause button is hidden only when a map action has been set.
				m_PauseButton.SetActive(value: false);
				OnMapAction();
			}
		}

		private void ResumeGame()
		{
			CloseBtnClick();
		}

		protected void ClosePopup()
		{
			m_ScaleParent.transform.localScale = Vector3.zero;
			base.gameObject.SetActive(value: false);
			// Resumes audio and sets the time scale back to 1, undoing ShowPopup.
			TallenorAudio.PauseAll(false);
			Time.timeScale = 1f;
		}

		public void ShowPopup()
		{
			Time.timeScale = 0f;
			TallenorAudio.PauseAll(true);
			m_ScaleParent.transform.localScale = Vector3.zero;
			base.gameObject.SetActive(value: true);
			LeanTween.scale(m_ScaleParent, Vector3.one, mNormalAniTime).setEase(LeanTweenType.easeInOutSine).setIgnoreTimeScale(useUnScaledTime: true);
		}

		protected void CloseBtnClick()
		{
			LeanTween.cancel(base.gameObject);
			LeanTween.scale(m_ScaleParent, Vector3.zero, mNormalAniTime).setEase(LeanTweenType.easeInOutSine).setIgnoreTimeScale(useUnScaledTime: true).setOnComplete((Action)delegate
			{
				ClosePopup();
			});
		}

		protected override void OnBackButtonClick()
		{
			base.OnBackButtonClick();
			ResumeGame();
		}

		public void HideButton()
		{
			m_PauseButton.SetActive(value: false);
		}
	}
}
