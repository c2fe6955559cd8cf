/*
 * Shows the popup used when the contest stars are not full. Start plays an intro that tweens the
 * message in and then each button in turn, and only then marks the popup shown. Hiding runs the
 * same sequence backwards, then invokes OnClosed and dispatches a popup-closed signal with the
 * MiniStore key, which the star bar listens for. It closes on the OK button or when the store
 * reports FullVersion purchased, and a button keyed MainStore opens the main store.
 */
using System;
using System.Collections;
using ZenmeNia;
using TabTale;
using UnityEngine;
using Game.Misc;
namespace Game.Map.Entrance
{
	public class MapContestNotEnoughStarPopup : GameView, IBackButtonOwner
	{
		[SerializeField]
		TallenorTweenShowOrHide _messageEntity;
		[SerializeField]
		TallenorTweenShowOrHide[] _buttonEntities;

		/// <summary>
		/// True only after the whole intro finishes and false from the start of a hide, so Hide
		/// ignores calls made during the intro or during a hide already running.
		/// </summary>
		bool _isShowed;

        public Action OnClosed;

		[Inject]
		public TallenorUIButtonClickSignal ButtonClickSignal { get; set; }

		[Inject]
		public TallenorStoreUpdateStateSignal UpdateStateSingal { get; set; }

		[Inject]
		public TallenorStoreControl StoreControl { get; set; }

        [Inject]
        public TallenorPopupClosedSignal popupClosedSignal { get; set; }

        public TallenorUINormalButton CloseButton
		{
			get { return _closeButton; }
		}

		public bool IsShowed
		{
			get { return _isShowed; }
		}
			
		public bool IsBackButtonHolded
		{
			// Returns true unconditionally, unlike MapEntranceControl, which ties it to IsShowed.
			get { return true; }
		}

		[SerializeField]
		TallenorUINormalButton _closeButton;

		protected override void Start()
		{
			base.Start();
			Show();
		}

		protected override void AddListeners()
		{
			base.AddListeners();
			ButtonClickSignal.AddListener(OnButtonClick);
			UpdateStateSingal.AddListener(UpdatePurchase);
		}

		protected override void RemoveListeners()
		{
			ButtonClickSignal.RemoveListener(OnButtonClick);
			UpdateStateSingal.RemoveListener(UpdatePurchase);
			base.RemoveListeners();
		}

		void Show()
		{
			StartCoroutine(ShowAsync());
		}

		void Hide()
		{
			if (!_isShowed)
			{
				return;
			}

			StartCoroutine(HideAsync());
		}

		IEnumerator ShowAsync()
		{
			yield return ShowEntity(_messageEntity);

			foreach (TallenorTweenShowOrHide buttonEntity in _buttonEntities)
			{
				buttonEntity.Show();

				// Buttons appear 0.05 s apart; with three buttons the intro adds 0.15 s after the
				// message tween.
				yield return new WaitForSeconds(0.05f);
			}

			_isShowed = true;
		}

		IEnumerator HideAsync()
		{
			_isShowed = false;

			// Reverse order: the last button to appear is hidden first, and the message goes last.
			for (int i = _buttonEntities.Length - 1; i >= 0; i--)
			{
				_buttonEntities[i].Hide();

				yield return new WaitForSeconds(0.05f);
			}

			yield return HideEntity(_messageEntity);

			// The closed signal is dispatched only when OnClosed is set, so a popup without a
			// callback closes silently.
			if (OnClosed != null)
			{
				OnClosed();
                popupClosedSignal.Dispatch(TallenorPopupKeys.MiniStore);
            }
		}

		IEnumerator ShowEntity(TallenorTweenShowOrHide entity)
		{
			// The tween's completion callback clears this local flag, and WaitWhile checks it each
			// frame, so the coroutine resumes only after the callback runs.
			bool isShowing = true;

			entity.Show(() =>
			{
				isShowing = false;
			});

			yield return new WaitWhile(() => isShowing);
		}

		IEnumerator HideEntity(TallenorTweenShowOrHide entity)
		{
			bool isHiding = true;

			entity.Hide(() =>
			{
				isHiding = false;
			});

			yield return new WaitWhile(() => isHiding);
		}

		void OnButtonClick(TallenorUINormalButton button)
		{
			switch (button.ButtonID)
			{
				case TallenorUIButtonID.Map_Contest_Ok:
					Hide();
					break;
			}

			// This is checked apart from the ID switch, so a button matching both would hide the
			// popup and also open the store.
			if (button.ButtonKey == "MainStore")
			{
				TallenorMainController.Instance.ShowMainStorePopup(Vector3.zero, TallenorStoreID.FullVersion);
			}
		}

		void UpdatePurchase()
		{
			// Any store state update closes the popup once FullVersion counts as purchased.
			if (StoreControl.IsPurchased(TallenorStoreID.FullVersion))
			{
				Hide();
			}
		}
	}
}
