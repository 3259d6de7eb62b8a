/*
 * An animator state behaviour that, on entering its state, sets the speed of the Spine
 * SkeletonAnimation on the same object and starts a named animation on one track, looping or not.
 */
using System;
using Spine.Unity;
using UnityEngine;

namespace Components.Mecanim
{
    public class SpineAnimator : StateMachineBehaviour
    {
        #region Serialize Fields

        [SerializeField]
        private string _animationName = "animation";

        [SerializeField]
        private int _trackIndex;
        
        [SerializeField]
        private float _animationSpeed = 1f;

        [SerializeField]
        private bool _loop;

        #endregion
        
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            var spine = animator.GetComponent<SkeletonAnimation>();
            spine.timeScale = _animationSpeed;
            // SetAnimation throws when the name is not in the skeleton data. The exception is
            // logged with this behaviour as context, and the time-scale change made above stays in
            // place.
            try
            {
                spine.state.SetAnimation(_trackIndex, _animationName, _loop);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex, this);
            }
        }
    }
}
