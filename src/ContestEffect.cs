/*
 * Spawns a timed effect prefab that can track bones of a followed character. Create loads it under
 * a parent and assigns Follow, whose setter resolves flowerBoneName to transforms on that
 * character. Each LateUpdate then copies each bone's position onto the matching flowerObject.
 * Start plays a sound and schedules destruction after LiftTime seconds.
 */
using UnityEngine;
using ZenmeNia;
using TabTale;

///<summary>
///替身
///</summary>
public class ContestEffect : MonoBehaviour
{
    ///<summary>
    ///持续时间
    ///</summary>
    [SerializeField]
    private float LiftTime;


    ///<summary>
    ///是否叠加角色XZ
    ///</summary>
    public bool flowCharacter;
    ///<summary>
    ///是否叠加角色Y
    ///</summary>
    public bool flowY;

    ///<summary>
    ///执行叠加骨骼名称
    ///</summary>
    public string[] flowerBoneName;

    ///<summary>
    ///执行叠加骨骼
    ///</summary>
    [SerializeField]
    private Transform[] flowerBone;

    ///<summary>
    ///替身对象
    ///</summary>
    [SerializeField]
    protected Transform[] flowerObject;

    private Transform m_Follow;

    ///<summary>
    ///执行叠加位置偏移
    ///</summary>
    [SerializeField]
    private Vector3 offSetPos;

    public Transform Follow
    {
        set
        {
            m_Follow = value;
            InitFlowerBone();
        }
    }

    public static void Create(int index, Transform parent, Transform follow)
    {
        // The index is zero-padded to three digits, so 7 gives "contest_effect_007".
        var asset = string.Format("contest_effect_{0:D3}", index, parent);
        ContestEffect effect = TallenorLoad.Instantiate<ContestEffect>(asset, parent, TallenorLoad.TransStayOption.Local);
        // Follow is assigned right after instantiation, before Start, so the bone lookup is ready
        // for the first LateUpdate.
        effect.Follow = follow;

    }
    protected virtual void Start()
    {
        TallenorAudio.PlayOnTarget(gameObject, "button_click_15", false);
        Destroy(gameObject, LiftTime);
    }

    protected virtual void LateUpdate()
    {
        if (!flowCharacter)
            return;
        if (flowerBone == null || flowerBone.Length <= 0)
            return;
        int index = 0;
        foreach (var item in flowerBone)
        {
            if (item == null)
                continue;
            var pos = item.transform.position;
            // Y is zeroed before the offset is added, so offSetPos.y then sets the final height.
            if (!flowY)//不跟随Y轴移动
                pos.y = 0;
            pos += offSetPos;
            flowerObject[index].position = pos;
            // The index advances only for non-null bones.
            index++;
        }
    }

    protected virtual void InitFlowerBone()
    {
        flowerBone = new Transform[flowerBoneName.Length];
        int index = 0;
        foreach (var item in flowerBoneName)
        {
            // Lookup stops at the first empty name, and the remaining slots stay null. LateUpdate
            // skips those null slots.
            if (string.IsNullOrEmpty(item))
                return;
            flowerBone[index] = m_Follow.FindNode(item, true);
            index++;
        }
    }
}
