/*
 * Forwards Unity's state and sub-state-machine enter and exit callbacks as C# events carrying the
 * animator and a hash. State callbacks pass the state's full path hash, so listeners compare it
 * against Animator.StringToHash of names like "Base Layer.idle". Sub-state-machine callbacks send
 * the machine's path hash through the same two events.
 */
using UnityEngine;

namespace Game.AnimatorState
{
    public class AnimatorStateEventDispatcher : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            OnAnimatorStateEnter?.Invoke(animator, stateInfo.fullPathHash);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            OnAnimatorStateExit?.Invoke(animator, stateInfo.fullPathHash);
        }

        public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
        {
            OnAnimatorStateEnter?.Invoke(animator, stateMachinePathHash);
        }

        public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
        {
            OnAnimatorStateExit?.Invoke(animator, stateMachinePathHash);
        }

        public event System.Action<Animator, int> OnAnimatorStateEnter;
        public event System.Action<Animator, int> OnAnimatorStateExit;
    }
}
