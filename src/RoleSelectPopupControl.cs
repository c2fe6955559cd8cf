/*
 * Runs a role selection popup that renders four preset characters through a dedicated camera into
 * a RawImage and applies the chosen preset to the player's current role. Start prepares the
 * shaping and makeup helpers, fades in the background, creates the render texture and starts
 * InitCharacter. InitCharacter builds the four preview characters one frame apart, then shows the
 * popup and the current selection. A character button sets CurRoleIndex, plays that character's
 * pose and runs SelectRole. SelectRole copies the dress and body preset onto roleControl.CurRole,
 * resets makeup to the preset hair, saves state, signals an avatar snapshot and closes. DelayClose
 * blocks closing for half a second after a choice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using Game;
using Game.Makeup;
using Game.Map.Avatar;
using Game.Role;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Image = UnityEngine.UI.Image;
using Object = System.Object;

public class RoleSelectPopupControl : TallenorGenericPopupBase
{
    [Inject]
    public TallenorRoleControl roleControl { get; set; }
    [Inject]
    public GameGlobalData GlobalData { get; set; }
    [Inject]
    public GameRoleModule gameRoleModule { get; set; }
    [Inject]
    public MapAvatarSnapshotSignal AvatarSnapshotSignal { get; set; }

    private ShapingRoleData _shapingRoleData;

    [SerializeField] private Image _bg;
    [SerializeField] private GameObject[] selectSprites;
    [SerializeField] private GameObject[] nameSelectSprites;
    [SerializeField] private GameObject[] _roleNameText;
    [SerializeField] private GameObject m_loadingCircle;
    [SerializeField] private Camera m_RoleCamera;
    [SerializeField] private RawImage m_RoleRawImage;


    private RenderTexture m_RoleRenderTexture;
    private List<TallenorRoleEntity> _characters;
    
    [SerializeField] private Transform m_RoleParent;

    /// <summary>
    /// Holds the index of the highlighted slot, 0 to 3, read from gameRoleModule.CurRoleIndex; it
    /// indexes the three highlight arrays.
    /// </summary>
    private int m_curSelect;
    private bool isSelect;
    private string NewName;
    private bool isDelayClose = false;
    /// <summary>
    /// Holds one pose per slot: index 0 plays "com_pose01" through index 3, which plays
    /// "com_pose04".
    /// </summary>
    private string[] _selectAnimation = new[] {"com_pose01", "com_pose02", "com_pose03", "com_pose04"};
    /// <summary>
    /// Holds the slot chosen in this popup; it stays -1 until a character button matches.
    /// </summary>
    private int selectRoleIndex = -1;

    private MakeupRoleControl _makeupControl;
    private MakeupRoleData _makeupRoleData;

    protected override void Start()
    {
        Init();
        
        InitDatas();
        FideInBg();
        // The panel stays at zero scale until InitCharacter finishes and calls ShowPopup.
        m_ScaleParent.transform.localScale = Vector3.zero;
        Debug.LogError("当前人物名字是：" + gameRoleModule.RoleName);
        InitCameraTexture();
        StartCoroutine(InitCharacter());
    }

    private void InitDatas()
    {
        // Created with new, so ShapingRoleData looks up GameGlobalData itself when injection
        // leaves it null.
        _shapingRoleData = new ShapingRoleData();

        _makeupControl = new MakeupRoleControl();
        _makeupRoleData = gameRoleModule.MakeUpData;
        // Binds the makeup control to the player's current role and its stored makeup data, so the
        // SetRoleItem calls in ClearMakeup change that role.
        _makeupControl.SetRole(roleControl.CurRole, gameRoleModule.MakeUpData);
    }

    //逐渐淡入背景图
    private void FideInBg()
    {
        if (_bg == null) return;
        _bg.color = Color.clear;
        // Tweens the color from transparent to opaque white over 0.8 seconds with an ease-out
        // curve.
        LeanTween.value(_bg.gameObject, value => { _bg.color = value; }, Color.clear, Color.white, 0.8f)
            .setEaseOutExpo();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_RoleRenderTexture != null)
        {
            Destroy(m_RoleRenderTexture);
        }
    }

    private void InitCameraTexture()
    {
        // Creates a 2000x1000 texture with a 24-bit depth buffer. The same texture is the camera's
        // target and the RawImage's source, and OnDestroy releases it.
        RenderTexture l_RoleRenderTexture = new RenderTexture(2000, 1000, 24, RenderTextureFormat.ARGB32);
        m_RoleRawImage.texture = l_RoleRenderTexture;
        m_RoleCamera.targetTexture = l_RoleRenderTexture;
        m_RoleRenderTexture = l_RoleRenderTexture; // 做销毁使用
    }

    private IEnumerator InitCharacter()
    {
        m_loadingCircle.SetActive(true);
        _characters = new List<TallenorRoleEntity>();
        // All four previews use the Tallenor role config; they differ only in dress, body preset
        // and hair color index.
        string tempRoleId = GlobalData.GetRoleConfigID(GameRoleID.Tallenor);

        TallenorRoleEntity tempcharacter = roleControl.CreateTempRole(tempRoleId, "Tallenor", m_RoleParent, false);
        // The four previews sit on one line at x 0.992, 0.297, -0.37 and -1.05, about 0.69 apart,
        // all at y -0.65.
        tempcharacter.transform.localPosition = new Vector3(0.992f, -0.65f, 0);
        // Slot 0 receives only its dress and hair color; the other slots also get SetMultiRoleData
        // for skin, head, eyes and brows.
        _shapingRoleData.DistributeDress(tempcharacter, 0);
        _makeupControl.SetHairColor(tempcharacter, GlobalData.GetMultiRoleHiarColorIndex(0));
        // Animator setup waits one frame after creation and dressing, and each further character
        // also waits a frame before it is created.
        yield return new WaitForEndOfFrame();
        tempcharacter.Animation.SetAnimatorController("roleSelect_animator");
        tempcharacter.Animation.Play("com_standby");
        _characters.Add(tempcharacter);
        
        // 其他角色,通过预设的动态数据进行换装.
        yield return new WaitForEndOfFrame();
        tempcharacter = roleControl.CreateTempRole(tempRoleId, "Mary", m_RoleParent, false);
        tempcharacter.transform.localPosition = new Vector3(0.297f, -0.65f, 0);
        _shapingRoleData.DistributeDress(tempcharacter, 1);
        _shapingRoleData.SetMultiRoleData(tempcharacter, 1);
        _makeupControl.SetHairColor(tempcharacter, GlobalData.GetMultiRoleHiarColorIndex(1));
        yield return new WaitForEndOfFrame();
        tempcharacter.Animation.SetAnimatorController("roleSelect_animator");
        tempcharacter.Animation.Play("com_standby");
        _characters.Add(tempcharacter);

        yield return new WaitForEndOfFrame();
        tempcharacter = roleControl.CreateTempRole(tempRoleId, "Lily", m_RoleParent, false);
        tempcharacter.transform.localPosition = new Vector3(-0.37f, -0.65f, 0);
        _shapingRoleData.DistributeDress(tempcharacter, 2);
        _shapingRoleData.SetMultiRoleData(tempcharacter, 2);
        _makeupControl.SetHairColor(tempcharacter, GlobalData.GetMultiRoleHiarColorIndex(2));
        yield return new WaitForEndOfFrame();
        tempcharacter.Animation.SetAnimatorController("roleSelect_animator");
        tempcharacter.Animation.Play("com_standby");
        _characters.Add(tempcharacter);

        yield return new WaitForEndOfFrame();
        tempcharacter = roleControl.CreateTempRole(tempRoleId, "Rose", m_RoleParent, false);
        tempcharacter.transform.localPosition = new Vector3(-1.05f, -0.65f, 0);
        _shapingRoleData.DistributeDress(tempcharacter, 3);
        _shapingRoleData.SetMultiRoleData(tempcharacter, 3);
        _makeupControl.SetHairColor(tempcharacter, GlobalData.GetMultiRoleHiarColorIndex(3));
        yield return new WaitForEndOfFrame();
        tempcharacter.Animation.SetAnimatorController("roleSelect_animator");
        tempcharacter.Animation.Play("com_standby");
        _characters.Add(tempcharacter);

        m_loadingCircle.SetActive(false);
        // Shown only after all four characters are in _characters, because the selection code
        // indexes that list.
        ShowPopup();
        ShowCurSelect();
    }

    private void ShowCurSelect()
    {
        m_curSelect = gameRoleModule.CurRoleIndex;
        selectSprites[m_curSelect].SetActive(true);
        nameSelectSprites[m_curSelect].SetActive(true);
        _roleNameText[m_curSelect].SetActive(true);
    }

    protected override void OnButtonClickWithButtonName(string buttonName)
    {
        // A button whose name contains the current slot's 1-based number just closes the popup.
        // With m_curSelect 2 the check looks for "3", so "character3" closes without reselecting.
        if (buttonName.Contains((m_curSelect + 1).ToString()))
        {
            CloseBtnClick();
            return;
        }

        base.OnButtonClickWithButtonName(buttonName);

        // Only the first choice in this popup is processed; later clicks return after the base
        // handling.
        if (isSelect)
        {
            return;
        }
        else
        {
            isSelect = true;
        }

        // Hides the old highlight before the switch updates the index.
        selectSprites[m_curSelect].SetActive(false);
        nameSelectSprites[m_curSelect].SetActive(false);
        _roleNameText[m_curSelect].SetActive(false);

        switch (buttonName)
        {
            case "character1":
                selectRoleIndex = 0;
                gameRoleModule.CurRoleIndex = 0;
                break;
            case "character2":
                selectRoleIndex = 1;
                gameRoleModule.CurRoleIndex = 1;
                break;
            case "character3":
                selectRoleIndex = 2;
                gameRoleModule.CurRoleIndex = 2;
                break;
            case "character4":
                selectRoleIndex = 3;
                gameRoleModule.CurRoleIndex = 3;
                break;
        }
        
        // Started before SelectRole, so any close request in the next 0.5 seconds is ignored while
        // the pose plays.
        StartCoroutine(DelayClose());

        selectSprites[selectRoleIndex].SetActive(true);
        nameSelectSprites[selectRoleIndex].SetActive(true);
        _roleNameText[selectRoleIndex].SetActive(true);
        _characters[selectRoleIndex].Animation.Play(_selectAnimation[selectRoleIndex]);
        StartCoroutine(SelectRole());
    }

    private IEnumerator SelectRole()
    {
        // Copies the chosen preset's dress and body settings onto the player's own role.
        _shapingRoleData.DistributeDress(roleControl.CurRole, selectRoleIndex);
        _shapingRoleData.SetMultiRoleData(roleControl.CurRole, selectRoleIndex);
        yield return new WaitForEndOfFrame();
        // Runs a frame after the dress change. ClearMakeup ends with SaveState, so the new
        // CurRoleIndex and makeup are saved at this point.
        ClearMakeup();
        yield return new WaitForSeconds(1f);
        // Fires after a one-second wait, which outlasts DelayClose's 0.5 seconds, so the
        // CloseBtnClick below is not blocked.
        AvatarSnapshotSignal.Dispatch();
        CloseBtnClick();
        yield return new WaitForSeconds(0.4f);
        // Hides the preview parent's parent 0.4 seconds after closing starts.
        m_RoleParent.parent.gameObject.SetActive(false);
    }

    private IEnumerator DelayClose()
    {
        isDelayClose = true;
        yield return new WaitForSeconds(0.5f);
        isDelayClose = false;
    }

    protected override void CloseBtnClick()
    {
        // While DelayClose's window is open, every close request that reaches this override,
        // including the close button, is dropped.
        if (isDelayClose == true)
        {
            return;
        }

        base.CloseBtnClick();
    }


    private void ClearMakeup()
    {
        // Resets each makeup category the same way: the clear item is written into the saved
        // makeup data and applied to the role through the control.
        var l_MakeupRoleItemData = GameMakeupData.GetClearItemData(GameMakeupCategory.Eyeshadow);
        _makeupRoleData.SetItemData(l_MakeupRoleItemData);
        _makeupControl.SetRoleItem(l_MakeupRoleItemData);
        
        //睫毛
        l_MakeupRoleItemData = GameMakeupData.GetClearItemData(GameMakeupCategory.Eyelash);
        _makeupRoleData.SetItemData(l_MakeupRoleItemData);
        _makeupControl.SetRoleItem(l_MakeupRoleItemData);

        //口红
        l_MakeupRoleItemData = GameMakeupData.GetClearItemData(GameMakeupCategory.Lipstick);
        _makeupRoleData.SetItemData(l_MakeupRoleItemData);
        _makeupControl.SetRoleItem(l_MakeupRoleItemData);

        //涂鸦
        l_MakeupRoleItemData = GameMakeupData.GetClearItemData(GameMakeupCategory.Painting);
        _makeupRoleData.SetItemData(l_MakeupRoleItemData);
        _makeupControl.SetRoleItem(l_MakeupRoleItemData);

        //美甲款式
        l_MakeupRoleItemData = GameMakeupData.GetClearItemData(GameMakeupCategory.NailShape);
        _makeupRoleData.SetItemData(l_MakeupRoleItemData);
        _makeupControl.SetRoleItem(l_MakeupRoleItemData);
        
        //美甲颜色
        l_MakeupRoleItemData = GameMakeupData.GetClearItemData(GameMakeupCategory.NailColor);
        _makeupRoleData.SetItemData(l_MakeupRoleItemData);
        _makeupControl.SetRoleItem(l_MakeupRoleItemData);

        //贴纸
        l_MakeupRoleItemData = GameMakeupData.GetClearItemData(GameMakeupCategory.NailSticker);
        _makeupRoleData.SetItemData(l_MakeupRoleItemData);
        _makeupControl.SetRoleItem(l_MakeupRoleItemData);

        //头发
        MakeupRoleItemData l_MakeupRoleItem = new MakeupRoleItemData();
        l_MakeupRoleItem.category = GameMakeupCategory.Hair;
        l_MakeupRoleItem.index = GlobalData.GetMultiRoleHiarIndex(selectRoleIndex);
        _makeupControl.SetRoleItem(l_MakeupRoleItem);
        _makeupRoleData.SetItemData(l_MakeupRoleItem);

        //头发颜色
        _makeupControl.SetHairColor(roleControl.CurRole, GlobalData.GetMultiRoleHiarColorIndex(selectRoleIndex));
        // Applies hair color to the role and stores it in the data with the same preset index, so
        // a later reload shows the same color.
        _makeupRoleData.hairColorIndex = GlobalData.GetMultiRoleHiarColorIndex(selectRoleIndex);
        gameRoleModule.SaveState();
    }
}
