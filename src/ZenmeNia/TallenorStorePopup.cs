namespace ZenmeNia
{
    using System.Collections.Generic;
    using Game;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>The paths the store popups open with, and report when they close.</summary>
    public static class TallenorPopupKeys
    {
        public const string MainStore = "store/main_store_popup";
        public const string MiniStore = "store/mini_store_popup";
    }

    /// <summary>
    /// A store popup: one buy button per product, named "Buy_" and the product, showing its price
    /// and buying it through the store; the close button closes it. It flies in from where it was
    /// opened.
    /// </summary>
    public class TallenorStorePopup : TallenorGenericPopupBase
    {
        [Inject]
        public TallenorStoreControl StoreControl { get; set; }

        public List<TallenorStoreID> Products { get; } = new List<TallenorStoreID>();

        public Vector3 OpenPosition { get; set; }

        protected override void Init()
        {
            base.Init();
            AddButton("Close").ButtonID = TallenorUIButtonID.Popup_Close;
            foreach (TallenorStoreID product in Products)
            {
                AddButton("Buy_" + product).gameObject.AddComponent<Text>().text = StoreControl.GetPriceString(product);
            }
        }

        private TallenorUINormalButton AddButton(string buttonName)
        {
            GameObject button = new GameObject(buttonName);
            button.transform.SetParent(m_ScaleParent.transform, false);
            return button.AddComponent<TallenorUINormalButton>();
        }

        protected override void ShowPopup()
        {
            m_ScaleParent.transform.position = OpenPosition;
            LeanTween.moveLocal(m_ScaleParent, Vector3.zero, mNormalAniTime).setIgnoreTimeScale(true);
            base.ShowPopup();
        }

        protected override void OnButtonClickWithButtonName(string buttonName)
        {
            base.OnButtonClickWithButtonName(buttonName);
            foreach (TallenorStoreID product in Products)
            {
                if (buttonName == "Buy_" + product)
                {
                    StoreControl.Buy(product);
                }
            }
        }
    }
}
