/*
 * Plays the player's entrance walk, then hands off to the next contest step. Create loads the
 * "contest_admission" prefab, and Start runs one coroutine. While m_InPlay is set, Update makes
 * the main camera follow the animated "camera" child and look at "cameratarget", and moves the
 * role along the route animator. After the walk the camera snaps to m_PosCamera02, then eases
 * toward m_PosCamera03. The Admission step is dispatched and the object destroys itself.
 */
using ZenmeNia;
using System.Collections;
using TabTale;
using UnityEngine;

namespace Game.Contest
{
    public class ContestAdmissionControl : GameView
    {
        [SerializeField]
        private Animator m_AnimatorCamera;
        [SerializeField]
        private Animator m_AnimatorRoute;
        [SerializeField]
        private Transform m_PosCamera02;
        [SerializeField]
        private Transform m_PosCamera03;

        private Transform m_CamMove;
        private Transform m_CamFocus;

        private bool m_InPlay;
        private Camera m_MainCamera;

        [Inject]
        public TallenorRoleControl m_RoleControl { get; set; }

        private TallenorRoleEntity m_Role;
        public static ContestAdmissionControl Create()
        {
            return TallenorLoad.Instantiate<ContestAdmissionControl>("contest_admission", null, TallenorLoad.TransStayOption.Non);
        }

        protected override void Start()
        {
            base.Start();
            StartCoroutine(Play());
        }

        IEnumerator Play()
        {
            // These are looked up before m_InPlay is set, because Update dereferences them.
            m_CamMove = m_AnimatorCamera.transform.Find("camera");
            m_CamFocus = m_AnimatorCamera.transform.Find("cameratarget");
            m_Role = m_RoleControl.CurRole;
            m_Role.gameObject.SetActive(true);
            m_Role.Animation.SetAnimatorController("animator_admission_player");
            m_AnimatorCamera.Play("admission_01");
            m_AnimatorRoute.Play("admission_01");
            m_MainCamera = Camera.main;
            m_InPlay = true;
            TallenorAudio.PlayOnTarget(gameObject, "contest/player_stage_steps", false);//开始行走到达角落视角
            // The coroutine resumes when what StartPlay returns completes.
            yield return m_Role.Animation.StartPlay("admission_walk");
            TallenorAudio.StopOnTarget(gameObject);
            Debug.LogError("player_stage_steps");
            m_Role.Animation.Play(new CCAnimationData("admission_standby", string.Empty, WrapMode.Loop));
            // Cleared before the camera snap so Update no longer overrides the camera.
            m_InPlay = false;
            m_MainCamera.transform.SetPositionAndRotation(m_PosCamera02.position, m_PosCamera02.rotation);
            yield return new WaitForSeconds(1f);
            LeanTween.move(m_MainCamera.gameObject, m_PosCamera03.position, 0.6f)
                .setEaseInOutSine();
            LeanTween.rotate(m_MainCamera.gameObject, m_PosCamera03.localEulerAngles, 0.6f)
                .setEaseInOutSine();
            // One second covers the 0.6 s ease plus a short hold.
            yield return new WaitForSeconds(1f);
            m_InPlay = false;
            // The listener runs before Destroy, which takes effect at the end of the frame.
            ContestSignals.ContestStepSingal.Dispatch(ContestSceneStep.Admission);
            Destroy(gameObject);
        }

        void Update()
        {
            if (!m_InPlay)
                return;
            m_MainCamera.transform.position = m_CamMove.position;
            m_MainCamera.transform.LookAt(m_CamFocus);
            m_Role.transform.position = m_AnimatorRoute.transform.position;
        }
    }
}
