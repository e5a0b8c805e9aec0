/*
 * Each animator update replays the current state at the normalized time read from a float
 * parameter, so that parameter sets the animation's progress instead of elapsed time.
 */
using UnityEngine;
using Belmera.Utils.Cache;

namespace Belmera.Common.AnimationBehaviours
{
    public class AnimationForProcess : StateMachineBehaviour
    {
        [SerializeField]
        [AnimatorParameterSelector]
        private string _animatorProgressParameter;

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // The parameter value is used as normalized time, so 0.5 holds the state at its
            // halfway frame.
            animator.Play(stateInfo.fullPathHash, layerIndex, animator.GetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorProgressParameter)));
        }
    }
}
