/*
 * Shows a rate-us prompt and reports the player's choice to the rating service. The injected
 * IRateUsService is cast to the concrete RateUsService for its DialogResultEvent and SetActive
 * calls. The askStatus property keeps the m_AskTrue indicator matching the stored flag.
 */
using ZenmeNia;
using Game;
using TabTale;
using UnityEngine;
using UnityEngine.UI;
public class GameRateUsPopup : TallenorGenericPopupBase
{
    [Inject]
    public IRateUsService rateUsService { get; set; }
    
    [SerializeField] private GameObject m_AskTrue;
    private RateUsService mRateUsService;

    private bool mAskStatus;

    protected override void Start()
    {
        // Passes the field through the setter, so the m_AskTrue indicator matches the flag (false
        // at start) before the base Start runs.
        askStatus = mAskStatus;
        mRateUsService = (RateUsService) rateUsService;
        base.Start();
    }

    protected override void OnButtonClickWithButtonId(TallenorUIButtonID buttonID)
    {
        base.OnButtonClickWithButtonId(buttonID);
        if (buttonID == TallenorUIButtonID.Popup_Close)
        {
            CloseBtnClick();
        }
    }

    protected override void OnButtonClickWithButtonName(string buttonName)
    {
        base.OnButtonClickWithButtonName(buttonName);
        switch (buttonName)
        {
            case "Later":
                mRateUsService.DialogResultEvent(RateUsDialogResult.Close, mAskStatus);
                CloseBtnClick();

                break;
            case "RateNow":
                // Reports Rate but leaves the popup open; in this class only Later and the close
                // button close it.
                mRateUsService.DialogResultEvent(RateUsDialogResult.Rate, true);
                break;
            case "AskMe":
                // Toggles the flag, reports Close with the new value, and deactivates the service
                // when the flag is true: false becomes true, so SetActive(false) is called.
                askStatus = !mAskStatus;
                mRateUsService.DialogResultEvent(RateUsDialogResult.Close, mAskStatus);
                mRateUsService.SetActive(!mAskStatus);
                break;
        }
    }

    bool askStatus
    {
        get { return mAskStatus; }
        set
        {
            mAskStatus = value;
            m_AskTrue.SetActive(value);
        }
    }
}
