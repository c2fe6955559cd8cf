/*
 * Holds one competitor's result card and its name label. CompetitorItem gathers portrait, stars
 * and fan counter. It slides between the two positions given by a CompetitorMove, and can grey
 * itself out as failed. Materials, the snapshot texture and its sprite created here are destroyed
 * in OnDestroy.
 */
using ZenmeNia;
using Game.Rank;
using Game.Snapshot;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CompetitorName : MonoBehaviour//选手名字
{
    [SerializeField]
    private Image m_Bg;
    [SerializeField]
    private Text m_RoleName;

    public void SetName(string name)//设置名字
    {
        m_RoleName.text = name;
    }
    /// <summary>
    /// Greys the background to 65% and sets the name to a fixed RGB of 20, 154, 218 out of 255.
    /// </summary>
    public void SetFailed()
    {
        m_Bg.color = new Color(0.65f, 0.65f, 0.65f);
        m_RoleName.color = new Color(20f / 255f, 154f / 255f, 218f / 255f);
    }
}

namespace Game.Contest
{
    public class CompetitorItem : MonoBehaviour
    {
        [SerializeField]
        private CompetitorFans m_Fans;
        [SerializeField]
        private CompetitorStar m_Stars;
        [SerializeField]
        private Image m_RoleIcon;    //选手头像
        [SerializeField]
        private Image m_RoleShadow;    //选手头像阴影
        [SerializeField]
        private Image m_RoleBg;    //选手头像边框
        [SerializeField]
        private Image m_Bg002;    //选手头像边框 光效
        [SerializeField]
        private Image m_Bg003;    //Bg003
        [SerializeField]
        private Transform m_MedalTransform;    //奖牌位置

        [SerializeField]
        private CompetitorName m_RoleName;    //选手名字
        /// <summary>
        /// Must be set through SetMoveItem before SetHideState or Show.
        /// </summary>
        private CompetitorMove m_MoveItem;	//移动组件
        /// <summary>
        /// Tint target for the background materials during fade-out. m_RoleColor below is the tint
        /// for the portrait.
        /// </summary>
        public Color color;    //选手彩色
        public Color m_RoleColor;    //选手彩色
        /// <summary>
        /// Created by PlayFadeOut and destroyed with this item.
        /// </summary>
        Material m_MatBg;
        Material m_MatRole;

        [HideInInspector]
        public int roleIndex;    //选手序号

        /// <summary>
        /// Set by SetMainRole and destroyed with this item.
        /// </summary>
        Texture2D m_RoleTextrue;
        Sprite m_RoleSprite;

        public CompetitorFans Fans //获取子节点上的CompetitorFans
        {
            get
            {
                return m_Fans;
            }
        }

        public CompetitorStar Stars
        {
            get
            {
                return m_Stars;
            }
        }

        public Vector3 MedalPos
        {
            get
            {
                return m_MedalTransform.position;
            }
        }

        public void SetMoveItem(CompetitorMove moveItem)//设置移动组件
        {
            m_MoveItem = moveItem;
        }

        public void SetHideState()    //隐藏到初始状态
        {
            // Hidden spot is the show position plus CompetitorMove.offset. Show tweens back in 0.5
            // s.
            transform.localPosition = m_MoveItem.HidePosition;
        }

        public void Show()    //显示
        {
            LeanTween.moveLocal(gameObject, m_MoveItem.ShowPosition, 0.5f);
        }

        void OnDestroy()
        {
            if (m_MatBg != null)
            {
                Destroy(m_MatBg);
            }
            if (m_MatRole != null)
            {
                Destroy(m_MatRole);
            }
            if (m_RoleSprite != null)
            {
                Destroy(m_RoleSprite);
            }
            if (m_RoleTextrue != null)
            {
                Destroy(m_RoleTextrue);
            }
        }

        public void SetFansEnable(bool enable)
        {
            m_Fans.gameObject.SetActive(enable);        //判断是否需要显示粉丝
        }

        public IEnumerator PlayFadeOut()
        {
            Material mat = Resources.Load<Material>("competitor_mat");
            // Two copies of the loaded material are made. One is shared by the frame and both glow
            // images, and the other is for the portrait.
            m_MatBg = Instantiate(mat);
            m_MatRole = Instantiate(mat);
            m_RoleBg.material = m_MatBg;
            m_RoleIcon.material = m_MatRole;
            m_Bg002.material = m_MatBg;
            m_Bg003.material = m_MatBg;
            // Over 0.6 s, percent goes from 0 to 1. Colours blend from white to their tints and
            // _Saturation goes from 0 to -1, so halfway the saturation is -0.5.
            LeanTween.value(gameObject, (float percent) =>
            {
                m_MatBg.SetColor("_Color", Color.Lerp(Color.white, color, percent));
                m_MatBg.SetFloat("_Saturation", Mathf.Lerp(0, -1, percent));
                Material roleMat = m_RoleIcon.materialForRendering;
                roleMat.SetColor("_Color", Color.Lerp(Color.white, m_RoleColor, percent));
                roleMat.SetFloat("_Saturation", Mathf.Lerp(0, -1, percent));
            }, 0f, 1f, 0.6f);

            m_RoleName.SetFailed();
            // The wait matches the tween length, so callers resume when the fade ends.
            yield return new WaitForSeconds(0.6f);
        }

        public void SetMainRole()//用于设置玩家照片
        {
            // The sprite covers the whole snapshot texture with a centred pivot. The same sprite
            // also fills the shadow.
            var texture = RoleSnapshoter.Instance.LoadSnapshot(RoleSnapshotId.Poster);
            var rect = new Rect(0, 0, texture.width, texture.height);
            var pivot = new Vector2(0.5f, 0.5f);
            var sprite = Sprite.Create(texture, rect, pivot);

            m_RoleIcon.sprite = sprite;
            m_RoleShadow.sprite = sprite;
            m_RoleShadow.gameObject.SetActive(true);
            m_RoleName.SetName("You");

            // Kept so OnDestroy can release them.
            m_RoleTextrue = texture;
            m_RoleSprite = sprite;
        }

        public void SetRoleIcon(int index)//根据角色方案设置角色照片
        {
            roleIndex = index;
            // index is 1-based. For example, 3 reads PlayersName[2] and loads
            // "competitors/competitors_03".
            m_RoleName.SetName(RankConfigData.PlayersName[index - 1]);
            TallenorSprite.SetSprite(m_RoleIcon, string.Format("competitors/competitors_{0:D2}", index), false);
        }
    }
}
