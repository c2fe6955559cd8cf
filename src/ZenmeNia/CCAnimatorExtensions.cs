using UnityEngine;

namespace ZenmeNia
{
    public static class CCAnimatorExtensions
    {
        /// <summary>
        /// Poses the animator at a time of the state on layer 0: normalized (0 start, 1 end) or in seconds.
        /// </summary>
        public static void Sample(this Animator animator, float time, string state, bool normalized)
        {
            if (normalized)
            {
                animator.Play(state, 0, time);
            }
            else
            {
                animator.PlayInFixedTime(state, 0, time);
            }
        }
    }
}
