using System.Collections;
using UnityEngine;

namespace Game
{
    public static class AnimatorExtensions
    {
        /// <summary>
        /// UnityEngine.Animator的扩展方法WaitForPlay，播放指定的动画并等待其播放完成后继续
        /// </summary>
        public static IEnumerator WaitForPlay(this Animator _this, string clipName, int layer = 0)
        {
            // The wait is the length of the clip the state plays: an override's clip, or a placeholder's blank clip.
            _this.Play(clipName, layer, 0);
            AnimatorStateInfo state = _this.GetCurrentAnimatorStateInfo(layer);
            if (state.IsName(clipName) && state.length > 0)
                yield return new WaitForSeconds(state.length);
        }

        /// <summary>
        /// Plays the legacy Animation's clip of that name, or its default clip for null, and waits for its end.
        /// </summary>
        public static IEnumerator WaitForPlay(this Animation _this, string clipName)
        {
            if (clipName == null ? _this.Play() : _this.Play(clipName))
                yield return new WaitWhile(() => _this.isPlaying);
        }

        public static float GetClipLength(this Animator _this, string clipName, int layer = 0)
        {
            float time = 0;
            RuntimeAnimatorController ac = _this.runtimeAnimatorController;    //取出动画控制器
            foreach (AnimationClip clip in ac.animationClips)
            {
                if (clip.name == clipName)
                    time = clip.length;
            }
            return time;
        }

    }
}
