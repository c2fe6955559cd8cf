/*
 * Trophy counts are kept in nine slots that repeat by season, together with a flag for a trophy
 * that is not yet shown. TrophyControl builds the shelf from that data, showing the new trophy's
 * slot one short. Play marks the trophy as shown, saves, and runs a coroutine. It flies a large
 * copy of the trophy into its slot, bumps the count, fades the mask, and then calls
 * OnShowFinished.
 */
using UnityEngine;
using TabTale;
using Game.Role;
using UnityEngine.UI;
using ZenmeNia;
using System.Collections.Generic;
using System.Collections;

public class TrophyData
{
    public List<int> m_CountData;
    public int seasonIndex;
    public bool needPlay;

    /// <summary>
    /// Must run before Add or GetCount, because m_CountData is created only here. Sets nine zero
    /// counts and starts at season 1.
    /// </summary>
    public void Init()
    {
        m_CountData = new List<int>();
        seasonIndex = 1;

        for(int i=0;i<9;i++)
        {
            m_CountData.Add(0);
        }
    }

    /// <summary>
    /// Maps the season to a slot from 1 to 9. Season 9 gives 9 % 9 = 0, which goes to slot 9.
    /// Season 10 gives slot 1. Then it moves to the next season and flags the trophy to be shown.
    /// </summary>
    public void Add()
    {
        var index = (seasonIndex) % 9;
        if (index == 0)
        {
            index = 9;
        }
        m_CountData[index-1]++;

        seasonIndex++;

        needPlay = true;
    }

    public void SetPlayed()
    {
        needPlay = false;
    }

    /// <summary>
    /// Slot numbers outside 1..9 return 0 and do not index the list.
    /// </summary>
    public int GetCount(int seasonIndex)
    {
        if (seasonIndex <= 0 || seasonIndex > 9)
        {
            return 0;
        }
        return m_CountData[seasonIndex-1];
    }

    /// <summary>
    /// Returns the slot of the last trophy added, because seasonIndex has already moved past it.
    /// Example: after adding season 9, seasonIndex is 10 and (10 - 1) % 9 = 0 maps to 9. Returns -1
    /// when nothing is waiting.
    /// </summary>
    public int needPlayIndex
    {
        get
        {
            if (!needPlay)
            {
                return -1;
            }
            var index = (seasonIndex-1) % 9;
            if (index == 0)
            {
                index = 9;
            }
            return index;
        }
    }
}


public class TrophyControl: GameView
{
    [SerializeField] GameObject m_TrophyRoot;
    [SerializeField] Image m_FlyItem;

    [SerializeField] Image m_Mask;
    

    [SerializeField] TrophyItem[] m_TrophyArray;
    TrophyItem m_PlayItem;

    float m_RewardScale;
    bool m_PlayEnable;

    [Inject]
    public GameRoleModule m_RoleModule { get; set; }

    public int m_PlayIndex;

    TrophyData m_TrophyData;

    public System.Action OnShowFinished;

    protected override void Start()
    {
        base.Start();
        Init();
    }

    /// <summary>
    /// The waiting slot is shown one count short, so the fly animation can add it back. The fly
    /// item and mask appear, and Play is allowed, only when a slot is waiting.
    /// </summary>
    void Init()
    {
        m_TrophyData = m_RoleModule.TrophyData;
        m_PlayIndex = m_TrophyData.needPlayIndex;
        for (int i=0;i<9;i++)
        {
            var index = i + 1;
            var count = m_TrophyData.GetCount(index);
            TrophyItem item = m_TrophyArray[i];
            if (index == m_PlayIndex)
            {
                item.SetCount(count - 1);
                m_PlayItem = item;
            }else
            {
                item.SetCount(count);
            }
        }

        if(m_PlayIndex>0)
        {
            TallenorSprite.SetSprite(m_FlyItem, string.Format("trophy/trophy_{0:D2}_big",m_PlayIndex),true);
            m_FlyItem.gameObject.SetActive(true);
            m_Mask.gameObject.SetActive(true);

            m_PlayEnable = true;

            // Keeps the mask's starting alpha, so the final fade can scale it down from that
            // value.
            maskColor = m_Mask.color;
            maskColor_a = maskColor.a;
        }
    }

    Color maskColor;
    float maskColor_a;

    /// <summary>
    /// Clears showRank, marks the trophy shown and saves before the animation. The trophy is
    /// recorded even if the animation is cut short.
    /// </summary>
    public void Play()
    {
        if (!m_PlayEnable)
        {
            return;
        }

        m_RoleModule.ContestSaveData.showRank = false;
        
        m_TrophyData.SetPlayed();
        m_RoleModule.SaveState();

        StartCoroutine(PlayReward());
    }
    
    /// <summary>
    /// Touch input stays off from the start of the sequence until the mask has faded.
    /// </summary>
    IEnumerator PlayReward()
    {
        TallenorMainController.Instance.TouchEnable = false;

        // The ping-pong pulse takes 0.2 seconds, which the first wait covers.
        LeanTween.scale(m_FlyItem.gameObject,Vector2.one * 1.1f,0.1f).setLoopPingPong(1);
        yield return new WaitForSeconds(0.2f);
        yield return new WaitForSeconds(0.5f);

        // Moves the target slot under the mask for the flight, so it draws above the mask. Its old
        // parent is restored afterwards.
        m_PlayItem.transform.parent = m_Mask.transform;
        var endImae = m_PlayItem.Icon;
        float endHeight = endImae.sprite.texture.height;
        float startHeight = m_FlyItem.sprite.texture.height;
        // The end scale matches the texture heights. Example: a 128 px slot icon and a 256 px fly
        // sprite give 0.5.
        m_RewardScale = endHeight / startHeight;

        // Flight time grows with distance at a fixed speed of 13.85591 world units per second.
        var flyTime = (m_PlayItem.Center - m_FlyItem.transform.position).magnitude/13.85591f;
        LeanTween.move(m_FlyItem.gameObject,m_PlayItem.Center, flyTime).setEaseInSine();
        LeanTween.scale(m_FlyItem.gameObject, Vector3.one * m_RewardScale, flyTime).setEaseInSine();

        yield return new WaitForSeconds(flyTime);
        
        LeanTween.scale(m_FlyItem.gameObject, Vector3.one * m_RewardScale * 1.1f,0.1f);
        yield return new WaitForSeconds(0.1f);

        m_FlyItem.gameObject.SetActive(false);
        endImae.transform.localScale = Vector3.one * 1.1f;
        // The flying copy is hidden and the real icon takes over with a small pop. Its count goes
        // back to the full value.
        m_PlayItem.SetCount(m_PlayItem.Count + 1);
        LeanTween.scale(endImae.gameObject, Vector3.one, 0.1f); ;
        yield return new WaitForSeconds(0.1f);

        m_PlayItem.transform.parent = m_TrophyRoot.transform;

        LeanTween.value(gameObject, (float percent) =>
        {
            var color = maskColor;
            color.a = percent * maskColor_a;
            m_Mask.color = color;
        }, 1, 0, 0.2f);

        yield return new WaitForSeconds(0.2f);

        m_Mask.gameObject.SetActive(false);

        TallenorMainController.Instance.TouchEnable=true;

        if(OnShowFinished!=null)
        {
            OnShowFinished();
        }
    }
}
