/*
 * Borrows the current player role for a step-selection preview. Init limits the camera to a screen
 * rect, moves the role onto this object, remembers where it stood and switches it to the
 * contest-step animator. PlayRolePose triggers a random pose, and Clear restores the role's
 * position and destroys this object, so Init must come before either.
 */
using UnityEngine;
using ZenmeNia;

namespace Game.Contest
{
    public class ContestStepCameraControl : TabTale.GameView
    {
        [SerializeField]
        private Camera m_Camera;

        [HideInInspector]
        public RenderTexture renderTexture;

        /// <summary>
        /// Saved in Init so that Clear can put the role back where it was.
        /// </summary>
        private Vector3 m_RoleOriginPos;

        private TallenorRoleEntity m_Role;


        public static ContestStepCameraControl Create()
        {
            return TallenorLoad.Instantiate<ContestStepCameraControl>("ContestStepCamera", null, TallenorLoad.TransStayOption.Local);
        }

        public void Init(Rect rect)
        {
            m_Camera.rect = rect;

            var role = TallenorRoot.GetInstance<TallenorRoleControl>(null).CurRole;

            role.gameObject.SetActive(true);
            this.m_RoleOriginPos = role.transform.position;
            role.transform.position = this.transform.position;
            role.Animation.SetAnimatorController("animator_contest_step");
            role.Animation.SetAnimationData(null);
            this.m_Role = role;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (renderTexture != null)
            {
                Destroy(renderTexture);
            }
        }

        public void Clear()
        {
            if (renderTexture != null)
            {
                Destroy(renderTexture);
                renderTexture = null;
            }

            if (m_Role != null)
            {
                m_Role.Animation.SetAnimationData(null);
                // Animation data is reset before the role is moved back to its saved position.
                m_Role.transform.position = this.m_RoleOriginPos;
            }

            Destroy(this.gameObject);
        }

        public void PlayRolePose()
        {
            var animator = m_Role.Animation.animator;
            var info = animator.GetCurrentAnimatorClipInfo(0);


            // Interrupts only when layer 0 has no clip or is in a standby clip, so a pose already
            // playing is not restarted. Random.Range(1, 4) yields 1–3, giving dance_pose01 to
            // dance_pose03.
            if (info.Length == 0 || info[0].clip.name.Contains("standby"))
            {
                animator.Play(string.Format("dance_pose{0:D2}", Random.Range(1, 4)));
            }
        }
    }


}
