/*
 * A popup that offers the special deal. It fades its background in with the popup and shows the
 * deal price beside the full-version price. Its GetNow button starts the purchase. While its
 * listeners are registered, it checks every store state update and closes itself once the special
 * deal is reported as purchased. The background alpha is zeroed before base.Start, so the fade
 * always begins from invisible.
 */
using UnityEngine;
using ZenmeNia;
using UnityEngine.UI;

namespace Game.Common
{
	public class SpecialOfferPopup : TallenorGenericPopupBase 
	{
		[Inject] public TallenorStoreUpdateStateSignal StoreUpdateStateSignal { get; set; }
		[Inject] public TallenorStoreControl StoreControl { get; set; }

		[SerializeField] private CanvasGroup _bgCanvasGroup;
		[SerializeField] private Text _priceOriginText;
		[SerializeField] private Text _privateNewText;

		protected override void Start()
		{
			// 初始化
			InitBgGroup();

			// 父类方法需放在后部
			base.Start();

			InitPriceLabel();
		}

        protected override void AddListeners()
        {
			base.AddListeners();

			// The store signal is added after the base listeners and removed before them, so
			// registration and removal mirror each other.
			StoreUpdateStateSignal.AddListener(OnStoreUpdateState);
        }

        protected override void RemoveListeners()
        {
			StoreUpdateStateSignal.RemoveListener(OnStoreUpdateState);

			base.RemoveListeners();			
        }

        protected override void ShowPopup()
		{
			base.ShowPopup();

			// The background fade starts together with the base show and uses the base class's
			// mNormalAniTime as its duration.
			ShowBgGroup();

			TallenorAudio.PlaySound("button_click_16");
		}

        protected override void CloseBtnClick()
        {
			// The background fade-out starts before the base close runs, so both animate over the
			// same period.
			HideBgGroup();
			base.CloseBtnClick();
        }

		#region Tween

		private void InitBgGroup()
		{
			_bgCanvasGroup.alpha = 0;
		}
			
		private void ShowBgGroup()
		{
			LeanTween.alphaCanvas(_bgCanvasGroup, 1.0f, mNormalAniTime);
		}

		private void HideBgGroup()
		{
			LeanTween.alphaCanvas(_bgCanvasGroup, 0, mNormalAniTime);
		}

		#endregion

		private void InitPriceLabel()
		{
			_privateNewText.text = StoreControl.GetPriceString(TallenorStoreID.SpecialDeal);
			_priceOriginText.text = StoreControl.GetPriceString(TallenorStoreID.FullVersion);

			// When the full-version store entry gives no price string, its label is hidden instead
			// of showing blank text.
			if (string.IsNullOrEmpty(_priceOriginText.text))
			{
				_priceOriginText.gameObject.SetActive(false);
			}
		}

		private void OnStoreUpdateState()
		{
			// Every store state update reaches this handler. The popup closes only when
			// SpecialDeal reports as purchased, and it closes through the same path as the close
			// button.
			if (!StoreControl.IsPurchased(TallenorStoreID.SpecialDeal))
			{
				return;
			}
			
			CloseBtnClick();
		}

		protected override void OnButtonClickWithButtonId(TallenorUIButtonID buttonID)
		{
			base.OnButtonClickWithButtonId(buttonID);

			switch(buttonID)
			{
			case TallenorUIButtonID.Popup_SpecialOffer_GetNow:
				// Calls the base handler first, then starts the SpecialDeal purchase. The popup
				// stays open until the store update signal reports the purchase.
				StoreControl.Buy(TallenorStoreID.SpecialDeal);
				break;
			}
		}
    }
}
