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
            float time = 0;
            RuntimeAnimatorController ac = _this.runtimeAnimatorController;    //取出动画控制器
            foreach (AnimationClip clip in ac.animationClips)
            {
                // If several clips share the name, the length of the last one is used.
                if (clip.name == clipName)
                    time = clip.length;
            }
            if (time > 0)
            {
                _this.Play(clipName, 0, 0);
                yield return new WaitForSeconds(time);
            }
            else
                yield break;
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
