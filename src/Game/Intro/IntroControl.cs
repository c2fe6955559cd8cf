/*
 * Plays the intro cutscene when the contest reaches its Dance step. It places the current role at
 * the root, swaps in the intro animator and shows the prop. It then runs three numbered clips in
 * sequence on the phone animator, the camera and the role, each clip with its own sounds. Between
 * the second and third clips, a phone interaction scrolls the phone screen texture, spawns a text
 * overlay and then a phone canvas. Background music is paused from Start until the sequence ends
 * or the back button interrupts it, and each of those two paths dispatches its own signal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using strange.extensions.signal.impl;
using Game.Contest;
using Game.GLD;

namespace Game.Intro
{
    public class IntroControl : GameBackView
    {
        #region Property
        [SerializeField]
        private CameraFollow m_CameraFollow = null;
        [SerializeField]
        private Animator m_Phone = null;
        [SerializeField]
        private Transform m_Root = null;

        [SerializeField]
        private GameObject m_Prop = null;
        [SerializeField]
        private Animator m_Transition = null;

        [SerializeField]
        private Transform _uiParent = null;

        private ZenmeNia.TallenorRoleEntity m_role;
        [Inject]
        public IntroEndedSignal IntroEndedSignal { get; set; }

        [Inject]
        public IntroInterruptedSignal IntroInterruptedSignal { get; set; }

        [Inject]
        public ZenmeNia.TallenorRoleControl m_RoleControl { set; get; }

        #endregion

        #region Unity Function
        protected override void AddListeners()
        {
            base.AddListeners();
            ContestSignals.ContestStepSingal.AddListener(PlayIntro);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            ContestSignals.ContestStepSingal.RemoveListener(PlayIntro);
        }

        protected override void Start()
        {
            base.Start();
            ZenmeNia.TallenorAudio.PauseBgMusic(true);
        }
        #endregion
        #region Private Function
        /// <summary>
        /// Clip names are built with two-digit padding, so i = 1..3 gives intro_01, intro_02 and
        /// intro_03. The phone and camera are started together with the role, but only the role
        /// animator's WaitForPlay paces the loop.
        /// </summary>
        IEnumerator Play()
        {
            for (int i = 1; i <= 3; i++)
            {
                // The sound coroutine runs alongside the clip rather than being awaited, so its
                // 0.4 second delay never holds up the animation.
                StartCoroutine(PlaySound(i));
                string aniName = string.Format("intro_{0:D2}", i);
                m_Phone.Play(aniName);
                m_CameraFollow.Play(aniName);

                yield return m_role.Animation.animator.WaitForPlay(aniName);
                // The phone interaction must finish before intro_03 starts.
                if (i == 2)
                {
                    yield return PlayPhone();
                }
            }
            // Reached only when the sequence runs to the end. The back button stops all coroutines
            // and resumes the music on its own.
            IntroEndedSignal.Dispatch();
            ZenmeNia.TallenorAudio.PauseBgMusic(false);
        }

        private IEnumerator PlaySound(int index)
        {
            if (index == 1)
            {
                ZenmeNia.TallenorAudio.PlaySound("contest/player_land");
            }

            if (index == 2)
            {
                ZenmeNia.TallenorAudio.PlaySound("contest/player_look_phone");
                yield return new WaitForSeconds(0.4f);
                ZenmeNia.TallenorAudio.PlaySound("contest/player_pick_up_phone");
            }

            if (index == 3)
            {
                ZenmeNia.TallenorAudio.PlaySound("contest/player_narration_yeah");
                ZenmeNia.TallenorAudio.PlayOnTarget(this.gameObject, "bgm/end_of_intro");
            }
        }

        private void PlayIntro(ContestSceneStep step)
        {
            // Every other contest step is ignored, so the intro starts only on Dance.
            if (step != ContestSceneStep.Dance)
            {
                return;
            }

            m_role = m_RoleControl.CurRole;
            m_role.gameObject.SetActive(true);
            m_role.transform.position = m_Root.transform.position;
            m_role.Animation.SetAnimatorController("intro_player_animator");
            m_Prop.SetActive(true);
            StartCoroutine(Play());
        }

        /// <summary>
        /// Taps the phone half a second in, waits for the click clip, then scrolls the second
        /// material's texture offset from (0,0) to (0.5,0) over 0.3 seconds before starting
        /// LoadPhoneView. The 2 second wait runs independently of that tween callback. Normally the
        /// text overlay already exists when it is destroyed here, just before the phone canvas is
        /// spawned.
        /// </summary>
        IEnumerator PlayPhone()
        {
            yield return new WaitForSeconds(0.5f);
            ZenmeNia.TallenorAudio.PlaySound("contest/player_tap_phone");
            yield return m_role.Animation.animator.WaitForPlay("intro_02_click");
            LeanTween.value(m_Phone.gameObject, (value) =>
            {
                m_Phone.GetComponent<MeshRenderer>().materials[1].SetTextureOffset("_MainTex", value);
            }, Vector2.zero, new Vector2(0.5f, 0), 0.3f).setOnComplete(() =>
            {
                StartCoroutine(LoadPhoneView());
            });
            yield return new WaitForSeconds(2);
            // The null check covers the case where the tween callback has not yet created the
            // text.
            if(_phoneText != null)
            {
                Destroy(_phoneText);
            }
            ZenmeNia.TallenorLoad.Instantiate("phoneViewCanvas", m_Phone.transform);
        }

        private GameObject _phoneText;
        IEnumerator LoadPhoneView()
        {
            _phoneText = ZenmeNia.TallenorLoad.Instantiate("phoneText", _uiParent);
            ZenmeNia.TallenorAudio.PlaySound("contest/player_sms_sound");
            // Expects the overlay to have at least two Text children: the first scales up at once
            // and the second half a second later.
            var text = _phoneText.GetComponentsInChildren<Text>();
            LeanTween.scale(text[0].gameObject, Vector3.one, 0.3f).setEaseOutSine();
            yield return new WaitForSeconds(0.5f);
            LeanTween.scale(text[1].gameObject, Vector3.one, 0.3f).setEaseOutBack();
        }

        /// <summary>
        /// Stopping all coroutines also halts any pending sound coroutine. The time scale is reset
        /// to 1 in case it was left slowed.
        /// </summary>
        protected override void OnBackButtonClick()
        {
            base.OnBackButtonClick();
            StopAllCoroutines();
            Time.timeScale = 1;
            DrawSignals.InterruptDrawSignal.Dispatch();
            IntroInterruptedSignal.Dispatch();
            ZenmeNia.TallenorAudio.PauseBgMusic(false);
        }
        #endregion
    }
}
