/*
 * Popup where the player chooses a cover shoot stage. Init, run from Start, shrinks the NPC dialog
 * and all buttons to zero scale. Show then slides the back button in, grows the dialog and pops
 * four buttons in a stagger, and schedules a tap guide if the Photo tutorial step is not
 * completed. A stage click stores the shoot type in GlobalData, which CoverShootCameraControl
 * reads to place its camera, and then enters the cover shoot scene. "photoBack" blocks further
 * clicks, plays the hide animation and then dispatches the styling exit signal.
 */
using System;
using System.Collections;
using Game;
using Game.Common;
using Game.CoverShoot;
using Game.GLD;
using Game.Map.Styling;
using Game.Misc;
using Game.Role;
using ZenmeNia;
using ZenmeNia.Localization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using TabTale;

public class SelectStagePopup : GameView, IBackButtonOwner
{
    [Inject]
    public TallenorUIButtonClickSignal UiButtonClickSignal { get; set; }

    [Inject]
    public GameGlobalData GlobalData { get; set; }

    [Inject]
    public MapStylingModuleExitedSignal StylingModuleExitedSignal { get; set; }

    [Inject]
    public GameRoleModule gameRoleModule { get; set; }

    [Inject]
    public GLDControl m_GLDConrol {get;set;}

    [SerializeField]
    private GameObject _trainingSelect;
    [SerializeField]
    private GameObject _fansSelect;
    [SerializeField]
    private GameObject _judgesSelect;

    /// <summary>
    /// Needs at least four entries: the show and hide coroutines index 0 to 3 directly, while Init
    /// scales every entry.
    /// </summary>
    [SerializeField]
    private GameObject[] _buttonItem;
    [SerializeField]
    private GameObject _dialogItem;

    [SerializeField]
    private GameObject _backButton;

    [SerializeField]
    private Transform _backBtnShowPos;
    [SerializeField]
    private Transform _backBtnHidePos;

    [SerializeField]
    private Text _dialogNpc;

    private float _time = 0.3f;

    private Coroutine _showCoroutine;

    [SerializeField]
    private Transform _handShowPos;

    private SimpleClickGuide _clickGuide;

    [SerializeField]
    private TallenorUINormalButton _closeButton;

    public TallenorUINormalButton CloseButton
    {
        get {  return this._closeButton; }
    }

    /// <summary>
    /// Cleared only by "photoBack", so once hiding starts every further click is ignored. Stage
    /// buttons leave it set.
    /// </summary>
    private bool _isClickEnable = true;

    private bool _isShowed = false;

    public bool IsShowed
    {
        get { return this._isShowed; }
    }

    protected override void AddListeners()
    {
        base.AddListeners();

        // Pairs with RemoveListeners, so the handler is removed through the base view's own
        // removal path.
        this.UiButtonClickSignal.AddListener(OnButtonClick);
    }

    protected override void RemoveListeners()
    {
        this.UiButtonClickSignal.RemoveListener(OnButtonClick);

        base.RemoveListeners();
    }

    protected override void Start()
    {
        base.Start();

        Init();
    }

    private void OnButtonClick(TallenorUINormalButton button)
    {
        if (_isClickEnable == false)
        {
            return;
        }

        // Any accepted click removes the guide, even one with an unknown key.
        HideGuide();

        switch (button.ButtonKey)
        {
            case "training":
                // The type is written before the scene switch.
                this.GlobalData.CurShootType = CoverShootType.Training;
                _trainingSelect.SetActive(true);
                this.EntryCoverShoot();
                break;
            case "fans":
                this.GlobalData.CurShootType = CoverShootType.Fans;
                _fansSelect.SetActive(true);
                this.EntryCoverShoot();
                break;
            case "judges":
                this.GlobalData.CurShootType = CoverShootType.Judges;
                _judgesSelect.SetActive(true);
                this.EntryCoverShoot();
                break;
            case "photoBack":
                _isClickEnable = false;
                Hide(() =>
                {
                    this.StylingModuleExitedSignal.Dispatch(GLDStylingType.None);
                });
                break;
            default:
                break;
        }
    }

    private void EntryCoverShoot()
    {
        TallenorMainController.EnterScene(TallenorSceneID.CoverShoot);
    }

    public bool IsBackButtonHolded
    {
        get
        {
            // Always reports true.
            return true;
        }
    }

    private void Init()
    {
        // Photo contest mode shows a different NPC line from every other mode.
        if (this.gameRoleModule.ContestSaveData.contestMode == ContestMode.Photo)
        {
            _dialogNpc.text = TallenorLocalization.Get("txt_npc_pr_text_resolve");
        }
        else
        {
            _dialogNpc.text = TallenorLocalization.Get("txt_npc_pr_text_01");
        }
        // Zero scale keeps these items hidden until ShowCoroutine grows them to one.
        _dialogItem.transform.localScale = Vector3.zero;

        for (int i = 0; i < _buttonItem.Length; i++)
        {
            _buttonItem[i].transform.localScale = Vector3.zero;
        }
    }

    public void Show()
    {
        _showCoroutine = StartCoroutine(ShowCoroutine());
        // Set as soon as the animation starts, not when it ends.
        _isShowed = true;
    }

    private void Hide(Action endAction)
    {
        _isShowed = false;

        // Stopping the show coroutine halts any buttons not yet started. Tweens that are already
        // running still finish.
        if (_showCoroutine != null)
        {
            StopCoroutine(_showCoroutine);
        }

        StartCoroutine(HideCoroutine(endAction));
    }

    private IEnumerator ShowCoroutine()
    {
        LeanTween.moveLocalY(_backButton, _backBtnShowPos.localPosition.y, _time);

        ShowDialog(_dialogItem, _time);

        // Waits 2 * _time, 0.6 seconds, for the back button and the dialog.
        yield return new WaitForSeconds(_time * 2);

        // Each pop lasts 0.3 seconds and starts 0.05 seconds after the previous one, so the fourth
        // starts 0.15 seconds after the first.
        ShowItem(_buttonItem[0], 0.3f);
        yield return new WaitForSeconds(0.05f);
        ShowItem(_buttonItem[1], 0.3f);
        yield return new WaitForSeconds(0.05f);
        ShowItem(_buttonItem[2], 0.3f);
        yield return new WaitForSeconds(0.05f);
        ShowItem(_buttonItem[3], 0.3f);
        yield return new WaitForSeconds(0.05f);

        //if not complete ftue step
        if (m_GLDConrol.FTUEUnit.IsStepCompleted(GLDFTUEStepId.Photo) == false)
        {
            // The guide appears 0.5 seconds after the last button's pop has been started.
            LeanTween.delayedCall(0.5f, ShowGuide);
        }
    }

    private IEnumerator HideCoroutine(Action endAction)
    {
        LeanTween.moveLocalY(_backButton, _backBtnHidePos.localPosition.y, _time);

        // Hides in reverse order of showing. The dialog starts shrinking 0.2 seconds in, and
        // endAction runs 0.3 seconds after that.
        HideItem(_buttonItem[3], 0.3f);
        yield return new WaitForSeconds(0.05f);
        HideItem(_buttonItem[2], 0.3f);
        yield return new WaitForSeconds(0.05f);
        HideItem(_buttonItem[1], 0.3f);
        yield return new WaitForSeconds(0.05f);
        HideItem(_buttonItem[0], 0.3f);
        yield return new WaitForSeconds(0.05f);

        HideItem(_dialogItem, _time);

        yield return new WaitForSeconds(_time);

        endAction.Invoke();
    }

    private void ShowItem(GameObject obj, float time = 0.3f)
    {
        LeanTween.scale(obj, Vector3.one, time)
            .setEaseInSine();
    }

    private void ShowDialog(GameObject obj, float time = 0.3f)
    {
        LeanTween.scale(obj, Vector3.one, time)
            .setEaseInOutQuad();
    }

    private void HideItem(GameObject obj, float time = 0.3f)
    {
        LeanTween.scale(obj, Vector3.back, time)
            .setEaseInSine();
    }

    private void ShowGuide()
    {
        // The guide is loaded under _handShowPos, keeping its local transform. A failed load
        // returns null, and the check below skips showing it.
        this._clickGuide = TallenorLoad.Instantiate<SimpleClickGuide>("simple_click_guide", this._handShowPos, TallenorLoad.TransStayOption.Local);

        if (this._clickGuide != null)
        {
            this._clickGuide.Show();
        }
    }

    private void HideGuide()
    {
        // The field is not cleared, so later clicks call Hide on the same guide again.
        if(this._clickGuide != null)
        {
            this._clickGuide.Hide();
        }
    }

}
