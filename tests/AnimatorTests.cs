/*
 * Checks the game's animator helpers by stepping the host clock frame by frame. NewAnimator resets
 * the host and puts an Animator with a controller from Resources on a fresh object, so every test
 * starts from an empty world. The tests cover a clip event added by ContestStepDict, WaitForPlay
 * under a doubled timeScale, and how AnimatorIdlePoseSwitcher alternates idles with a pose and
 * handles a special clip.
 */
using System.Collections;
using System.Collections.Generic;
using Game.AnimatorState;
using Game.Contest;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AnimatorTests
    {
        /// <summary>Counts the "AnimationPlay" clip events it is sent, as the dance's event receiver does.</summary>
        private sealed class StepReceiver : MonoBehaviour
        {
            public int Count;

            private void AnimationPlay()
            {
                Count++;
            }
        }

        private static Animator NewAnimator(string controller)
        {
            Host.Reset();
            Animator animator = new GameObject("role").AddComponent<Animator>();
            animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>(controller);
            return animator;
        }

        [Fact]
        public void AStepEventFiresOnceWhenTheDanceClipPassesItsKeyFrame()
        {
            Animator animator = NewAnimator("animator/draw_cyrwheel_player");
            StepReceiver receiver = animator.gameObject.AddComponent<StepReceiver>();
            // One key frame at 30 of 120 puts the event a quarter of the way through the clip; the
            // asserts below place it after the first 0.125 seconds and by 0.375, with no repeat
            // over the last two seconds.
            ContestStepData step = new ContestStepData { type = ContestType.Cyrwheel, index = 1, keyFrames = new[] { 30 }, totalFrame = 120 };
            animator.Play(step.GetAnimationName(), 0, 0f);
            // The events are added after Play has started, so the count only rises if a playing
            // clip picks up events given to its clip asset on later frames.
            new ContestStepDict(new List<ContestStepData> { step }).AddClipEnvent(animator.runtimeAnimatorController.animationClips);

            Host.Run(0.125f);
            Assert.Equal(0, receiver.Count);
            Host.Run(0.25f);
            Assert.Equal(1, receiver.Count);
            Host.Run(2f);
            Assert.Equal(1, receiver.Count);
        }

        [Fact]
        public void WaitForPlayEndsAtTheClipsEndInScaledTime()
        {
            Animator animator = NewAnimator("animator/judge_animator");
            StepReceiver runner = animator.gameObject.AddComponent<StepReceiver>();
            bool done = false;
            // With time at double speed, the clip's end must come at 0.5 unscaled seconds and
            // leave normalizedTime at exactly 1, not wrapped past it.
            Time.timeScale = 2f;
            // The receiver only serves as a MonoBehaviour to run the coroutine; frames are then
            // stepped until Then sets done, with no frame limit.
            runner.StartCoroutine(Then(animator.WaitForPlay("reaction"), () => done = true));
            while (!done) Host.Frame();

            Assert.Equal(0.5f, Time.unscaledTime);
            Assert.Equal(1f, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
        }

        /// <summary>
        /// Steps the inner routine by hand and yields each value it gives, so the runner waits as
        /// that routine asks, then calls action once after it is exhausted.
        /// </summary>
        private static IEnumerator Then(IEnumerator routine, System.Action action)
        {
            while (routine.MoveNext()) yield return routine.Current;
            action();
        }

        [Fact]
        public void TheIdlePoseSwitcherShowsAPoseAfterTwoToFourIdlesThenIdlesAgain()
        {
            Animator animator = NewAnimator("animator/idle_pose_animator");
            animator.gameObject.AddComponent<AnimatorIdlePoseSwitcher>();
            List<string> played = new List<string>();
            // Starting at float.MaxValue makes the first frame count as a new play; after that,
            // any drop in normalizedTime marks a restart or a change of state, over 256 frames in
            // all.
            float last = float.MaxValue;
            for (int i = 0; i < 8 * 32; i++)
            {
                Host.Frame();
                AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
                if (state.normalizedTime < last) played.Add(state.IsName("Base Layer.pose") ? "pose" : state.IsName("idle") ? "idle" : "other");
                last = state.normalizedTime;
            }

            // The index of the first pose is also the number of idles before it; with no pose it
            // is -1, which InRange rejects.
            int idles = played.IndexOf("pose");
            Assert.InRange(idles, 2, 4);
            Assert.All(played.GetRange(0, idles), s => Assert.Equal("idle", s));
            Assert.Equal("idle", played[idles + 1]);
        }

        [Fact]
        public void ASpecialClipLoadedBeforeTheSwitcherIsReEnabledIsNotReplayedWithItsLength()
        {
            Animator animator = NewAnimator("animator/idle_pose_animator");
            AnimatorIdlePoseSwitcher switcher = animator.gameObject.AddComponent<AnimatorIdlePoseSwitcher>();
            // One frame first lets the switcher start before the special clip is asked for.
            Host.Frame();
            // The expected 2 is the clip's length; after disable and enable, PlayCurrSpecialClip
            // must return 0 and leave the animator out of the special state.
            Assert.Equal(2f, switcher.PlaySpecialClip(new AnimatorSpecialAnimData { ClipName = "dressup_hair", AssetPath = "dressup/anims" }));
            switcher.enabled = false;
            switcher.enabled = true;

            Assert.Equal(0f, switcher.PlayCurrSpecialClip());
            Assert.False(animator.GetCurrentAnimatorStateInfo(0).IsName("special"));
        }
    }
}
