/*
 * Animates the judge NPCs and the miss camera cut. PlayPose starts an endless idle-and-pose loop
 * for each judge. PlayStandby stops those loops, along with any other coroutine on this component,
 * and puts the judges back into standby. PlayResult and PlayMiss are coroutines that callers yield
 * on, so the caller waits until each reaction has played.
 */
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using TabTale;
using UnityEngine;

namespace Game.Contest
{
    public class ContestNPCControl : GameView
    {
        [SerializeField]
        private Camera m_MainCamera;
        [SerializeField]
        private Animator[] m_JudgeArray;
        [SerializeField]
        private Transform[] m_CameraMissTrans;

        protected override void Start()
        {
            base.Start();
            PlayStandby();
        }

        /// <summary>
        /// Starts one PlayNpcPose loop per judge. These loops never end on their own, so
        /// PlayStandby has to stop them.
        /// </summary>
        public void PlayPose()
        {
            foreach (var role in m_JudgeArray)
            {
                StartCoroutine(PlayNpcPose(role));
            }
        }

        public void PlayStandby()
        {
            StopAllCoroutines();
            foreach (var role in m_JudgeArray)
            {
                role.Play("standby");
            }
        }
        /// <summary>
        /// Plays yes or no on one judge from time 0. It waits only half the clip length, so the
        /// caller resumes while the animation is still playing.
        /// </summary>
        public IEnumerator PlayResult(int index, bool yesEnable)
        {
            string clipName = yesEnable ? "yes" : "no";
            float length = m_JudgeArray[index].GetClipLength(clipName, 0);
            m_JudgeArray[index].Play(clipName, 0, 0.0f);
            yield return new WaitForSeconds(length / 2.0f);
        }

        public IEnumerator PlayMiss()
        {
            // Integer Random.Range excludes its upper bound, so index is 1 or 2. That index picks
            // camera slot index-1, which is slot 0 or 1.
            int index = Random.Range(1, 3);
            Transform cameraTransform = m_CameraMissTrans[index - 1];
            m_MainCamera.transform.SetPositionAndRotation(cameraTransform.position, cameraTransform.rotation);
            if (index == 1)
                TallenorAudio.PlaySound("contest/judge_reaction_01");
            else if (index == 2)
                TallenorAudio.PlaySound("contest/judge_reaction_female_02");
            else if (index == 3)
                TallenorAudio.PlaySound("contest/judge_reaction_male_02");

            if (index == 1)
            {
                // 老年特殊动画
                m_JudgeArray[0].Play("reaction");
            }
            // Waits on WaitForPlay of "reaction" for the judge at this index, then adds a 0.5
            // second pause.
            yield return m_JudgeArray[index].WaitForPlay("reaction");
            yield return new WaitForSeconds(0.5f);
        }

        /// <summary>
        /// Repeats standby, then a random 4 to 8 second wait, then a pose. The loop stops only
        /// through StopAllCoroutines.
        /// </summary>
        private IEnumerator PlayNpcPose(Animator role)
        {
            while (true)
            {
                role.Play("standby");
                yield return new WaitForSeconds(Random.Range(4.0f, 8.0f));
                yield return role.WaitForPlay("pose");
            }
        }
    }
}
