/*
 * An animator state behaviour that turns a named child of the animated object on or off when its
 * state is entered or exited. Enter and exit each have their own switch for whether to act and for
 * which active state to set. A child that cannot be found is silently ignored.
 */
using UnityEngine;

namespace Components.Mecanim
{
    public class ActivatorAnimator : StateMachineBehaviour
    {
        #region Serialize Fields

        [SerializeField]
        private string _childName;
        
        [Space, SerializeField]
        private bool _onEnterAction;
        
        [SerializeField]
        private bool _onEnterEnable;

        [Space, SerializeField]
        private bool _onExitAction;
        
        [SerializeField]
        private bool _onExitEnable;
        
        #endregion

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (_onEnterAction)
            {
                // Transform.Find treats the name as a path relative to the animator's transform,
                // so a name with slashes reaches deeper descendants.
                var child = animator.transform.Find(_childName);
                if (child != null)
                {
                    child.SetActive(_onEnterEnable);
                }
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (_onExitAction)
            {
                var child = animator.transform.Find(_childName);
                if (child != null)
                {
                    child.SetActive(_onExitEnable);
                }
            }
        }
    }
}
