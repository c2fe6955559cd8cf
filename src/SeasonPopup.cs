/*
 * Season progress popup. SeasonItemView shows one level step, labelled E plus its index or "FINAL"
 * at 15, with a normal, complete or current background and an optional reward icon. On start
 * SeasonPopup reads season and level from the level unit; when a new season has just begun at
 * level 1 it first shows the previous season at its last level. Init sets the static layout and
 * picks a step to animate to complete and a step whose reward icon flies to the step image. Play
 * starts after the show animation, runs those in order, then any season flip, and finally pops in
 * the complete button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenmeNia;
using ZenmeNia.Localization;
using UnityEngine.UI;

using Game;
using Game.GLD;
using Game.Contest;

public class SeasonItemView : MonoBehaviour {

    [SerializeField]
    Sprite m_SpriteNormal;
    [SerializeField]
    Sprite m_SpriteComplete;
    [SerializeField]
    Sprite m_SpriteCurrent;

    [SerializeField]
    Text m_TextInfo;

    [SerializeField]
    Image m_StepIcon;
    [SerializeField]
    Image m_IamgeBg;

    public GameObject RewardIcon {
        get { return m_StepIcon.gameObject; }
    }

    [SerializeField]
    int m_Index;
    public int Index {
        get { return m_Index; }
    }

    bool m_ShowEnable;
    public void InitInfo(string info, bool complete, bool showEnable) {
        m_TextInfo.text = info;
        m_IamgeBg.sprite = complete ? m_SpriteComplete : m_SpriteNormal;
        // The reward icon is visible only on steps not yet complete that are also flagged as
        // showable.
        m_StepIcon.gameObject.SetActive(!complete && showEnable);
    }

    public void InitState(bool complete, bool showEnable) {
        m_IamgeBg.sprite = complete ? m_SpriteComplete : m_SpriteNormal;
        m_StepIcon.gameObject.SetActive(!complete && showEnable);
    }

    public void SetComplete(bool complete) {
        m_IamgeBg.sprite = complete ? m_SpriteComplete : m_SpriteNormal;
    }

    public void SetCurrent() {
        m_IamgeBg.sprite = m_SpriteCurrent;
    }

    /// <summary>
    /// The scale is reset, then the step pulses to 1.15 and back (0.25 s each way), and the sprite
    /// swaps to complete at the peak, 0.35 s in.
    /// </summary>
    public IEnumerator PlayComplete() {
        transform.localScale = Vector3.one;
        yield return new WaitForSeconds(0.1f);
        LeanTween.scale(gameObject, Vector3.one * 1.15f, 0.25f).setEaseInSine().setLoopPingPong(1);
        yield return new WaitForSeconds(0.25f);
        SetComplete(true);
        yield return new WaitForSeconds(0.25f);
    }

    /// <summary>
    /// The step turns edge-on over 0.1 s and its state is swapped at 0.08 s, while it is nearly
    /// edge-on, then it turns back, so it reads as a card flip; the coroutine ends without waiting
    /// for the return turn.
    /// </summary>
    public IEnumerator PlayRotate(bool complete,  bool showEnable, bool current) {
        LeanTween.rotateY(gameObject, -90, 0.1f);
        yield return new WaitForSeconds(0.08f);
        InitState(complete, showEnable);
        if (current) {
            SetCurrent();
        }
        LeanTween.rotateY(gameObject, 0, 0.1f);
    }
}

public class SeasonPopup : TallenorGenericPopupBase {
    [Inject]
    public GLDControl m_GLDControl { get; set; }
    [Inject]
    public Game.Role.GameRoleModule m_RoleModule { get; set; }

    [SerializeField]
    Text m_TextTittle_EN;
    [SerializeField]
    Text m_TextTittle_CN;
    [SerializeField]
    Text m_TextLevel;
    [SerializeField]
    Image m_ImageStep;
    [SerializeField]
    Transform m_ItemRoot;
    [SerializeField]
    Transform m_RewardRoot;
    [SerializeField]
    GameObject m_ButtonComplete;

    bool m_PlayEnable;

    int m_Season;
    int m_Level;
    int m_LastLevel;
    int m_MaxLevel;

    SeasonItemView m_CompleteItem;
    SeasonItemView m_RewardItem;

    bool m_SeasonUpdateEnable;

    /// <summary>
    /// The three lists below are parallel: entry i means reaching level unlockLevel[i] unlocks step
    /// unlockIndex[i] of unlockType[i]. For example level 5 is at position 2, which gives Cyrwheel
    /// step 1. They must keep equal length and order.
    /// </summary>
    List<int> unlockLevel = new List<int>() { 2, 3, 5, 7, 8, 9, 10, 12, 14 };
    List<int> unlockIndex = new List<int>() { 4, 5, 1, 2, 4, 6, 1, 2, 5 };
    List<ContestType> unlockType = new List<ContestType>() {
        ContestType.Trapze, ContestType.Trapze, ContestType.Cyrwheel,
        ContestType.Cyrwheel, ContestType.Cyrwheel, ContestType.Cyrwheel,
        ContestType.Flexibility, ContestType.Flexibility, ContestType.Flexibility,
    };

    public static SeasonPopup Create() {
        return TallenorMainController.ShowPopup<SeasonPopup>("SeasonPopup",TabTale.IModalMaskType.Masked, Game.TallenorAudioID.None);
    }

    protected override void Start() {
        base.Start();
        GLDLevelUnit levelUnit = m_GLDControl.LevelUnit;
        m_Season = levelUnit.CurrSeason;
        m_Level = levelUnit.CurrLevel;
        m_LastLevel = levelUnit.LastLevelData.Level;
        m_MaxLevel = levelUnit.ReachedMaxLevel;

        // For example season 3 at level 1 with last level 12 first shows season 2 at level 12, and
        // PlaySeasonUpdate later flips it to season 3 and level 1.
        if (m_Season > 1 && m_Level == 1) {
            m_SeasonUpdateEnable = true;
            Init(m_Season - 1, m_LastLevel);
        } else {
            Init(m_Season, m_Level);
        }
    }

    protected override void OnShowFinished() {
        base.OnShowFinished();
        StartCoroutine(Play());
    }

    Text m_TextTittle;

    /// <summary>
    /// Only the title for the current language is activated and kept in m_TextTittle, so the later
    /// season flip rotates the visible one.
    /// </summary>
    void Init(int season, int level) {
        m_TextLevel.text = level.ToString();

        //cn
        if (TallenorLanguageSetting.Language == TallenorLanguage.ChineseSimplified || TallenorLanguageSetting.Language == TallenorLanguage.ChineseTraditional) {
            m_TextTittle_CN.text = season.ToString();
            m_TextTittle_CN.transform.parent.gameObject.SetActive(true);
            m_TextTittle_EN.transform.parent.gameObject.SetActive(false);
            m_TextTittle = m_TextTittle_CN;
        } else {
            m_TextTittle_EN.text = season.ToString();
            m_TextTittle_EN.transform.parent.gameObject.SetActive(true);
            m_TextTittle_CN.transform.parent.gameObject.SetActive(false);
            m_TextTittle = m_TextTittle_EN;
        }

        SeasonItemView[] IconItems = m_ItemRoot.GetComponentsInChildren<SeasonItemView>();
        int roleLevel = m_GLDControl.LevelUnit.ReachedMaxLevel;
        foreach (var item in IconItems) {
            // A step is complete below the level. Its icon shows when the role has not yet reached
            // it and it unlocks something. It is the reward step when it equals the level, the
            // level equals the highest reached, it unlocks something and it isn't recorded as
            // played; e.g. level 5 with max 5 and step 5 unplayed.
            bool complete = item.Index < level;
            bool IconEnable = item.Index > roleLevel && unlockLevel.Contains(item.Index);
            bool current = level == item.Index && m_MaxLevel == level && unlockLevel.Contains(item.Index) && !m_RoleModule.ContestSaveData.IsStepPlayed(item.Index);
            if (item.Index != 15) {
                string str = $"E{item.Index}";
                item.InitInfo(str, complete, IconEnable);
            } else {
                item.InitInfo("FINAL", complete, IconEnable);
            }

            if (current && !m_SeasonUpdateEnable) {
                m_RewardItem = item;
                // The reward step is forced to show its icon so Play can fly that icon out.
                m_RewardItem.InitState(false, true);
            }
            // The step just below the level is shown as not complete so PlayComplete can animate
            // it to complete. In season-update mode neither this nor the reward step is picked,
            // because all steps flip instead.
            if (item.Index == level - 1 && !m_SeasonUpdateEnable) {
                m_CompleteItem = item;
                m_CompleteItem.InitState(false, false);
            }
            if (item.Index == level) {
                item.SetCurrent();
            } 
        }
        // With a reward, the step texture is loaded and its panel stays hidden until the icon
        // arrives. Otherwise the level panel is centred at x 0 and the step panel hidden.
        if (m_RewardItem != null) {
            int index = unlockLevel.IndexOf(m_RewardItem.Index);
            TallenorSprite.SetSprite(m_ImageStep, ContestStepData.GetTexturePath(unlockType[index], unlockIndex[index]), true);
            m_ImageStep.transform.parent.gameObject.SetActive(false);
        } else {
            m_TextLevel.transform.parent.parent.SetLocal_X(0);
            m_ImageStep.transform.parent.parent.gameObject.SetActive(false);
        }

        

        // Whenever some animation will run, the complete button is hidden here and Play reveals it
        // last; otherwise it is left untouched.
        if (m_CompleteItem != null || m_RewardItem || m_SeasonUpdateEnable) {
            m_ButtonComplete.SetActive(false);
            m_PlayEnable = true;
        }
    }

    public IEnumerator Play() {
        if (m_CompleteItem != null) {
            yield return m_CompleteItem.PlayComplete();
        }
        if (m_RewardItem) {
            GameObject rewardIcon = m_RewardItem.RewardIcon;
            // Setting the parent this way keeps the icon's world position, so it leaves the step
            // item's layout and flies from where it stood.
            rewardIcon.transform.parent = m_RewardRoot;
            LeanTween.move(rewardIcon, m_ImageStep.transform.position, 0.5f).setEaseInSine().setOnComplete(() => {
                rewardIcon.gameObject.SetActive(false);
            });
            // This matches the move tween, so the step image pops in only after the icon arrives.
            yield return new WaitForSeconds(0.5f);

            m_ImageStep.transform.parent.gameObject.SetActive(true);
            m_ImageStep.transform.parent.localScale = Vector3.one * 0.3f;
            LeanTween.scale(m_ImageStep.transform.parent.gameObject, Vector3.one, 0.4f).setEaseInOutBack();
            GameObject effect = Instantiate(Resources.Load<GameObject>("draw_effect"), m_ImageStep.transform.parent);
            effect.transform.position = m_ImageStep.transform.position;
            TallenorAudio.PlaySound("button_click_04", false);
            yield return new WaitForSeconds(0.5f);
        }
        if (m_SeasonUpdateEnable) {
            yield return PlaySeasonUpdate();
        }
        if (m_PlayEnable) {
            m_ButtonComplete.transform.localScale = Vector3.one * 0.5f;
            m_ButtonComplete.gameObject.SetActive(true);
            LeanTween.scale(m_ButtonComplete, Vector3.one, 0.5f).setEaseInOutBack();
            yield return new WaitForSeconds(0.5f);
        }
    }

    IEnumerator PlaySeasonUpdate() {
        // The season title and then the level number flip, showing the new season's values.
        yield return PlayRotate(m_TextTittle.transform.parent.gameObject, m_TextTittle, m_Season.ToString());
        yield return PlayRotate(m_TextLevel.transform.parent.gameObject, m_TextLevel, m_Level.ToString());
        int roleLevel = m_GLDControl.LevelUnit.ReachedMaxLevel;
        SeasonItemView[] items = m_ItemRoot.GetComponentsInChildren<SeasonItemView>();
        foreach (var item in items) {
            bool complete = item.Index < m_Level;
            bool IconEnable = item.Index > roleLevel && unlockLevel.Contains(item.Index);
            // Only steps up to the previous season's last level flip, one after another, and the
            // new current step gets the current background.
            if (item.Index <= m_LastLevel) {
                yield return item.PlayRotate(complete, IconEnable, item.Index == m_Level);
            }
        }
        // This gives the no-reward layout that Init applies, since season-update mode never picks
        // a reward step.
        m_TextLevel.transform.parent.parent.SetLocal_X(0);
        m_ImageStep.transform.parent.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// The text swaps at the midpoint, when the object is edge-on after 0.2 s, then it turns back
    /// over another 0.2 s without waiting.
    /// </summary>
    IEnumerator PlayRotate(GameObject obj, Text text, string info) {
        LeanTween.rotateY(obj, -90, 0.2f);
        yield return new WaitForSeconds(0.2f);
        text.text = info;
        LeanTween.rotateY(obj, 0, 0.2f);
    }
}
