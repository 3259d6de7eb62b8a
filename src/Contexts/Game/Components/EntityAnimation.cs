using Kernel.HSM;
using UnityEngine;

namespace Contexts.Game.Components
{
    /// <summary>
    /// On an entity's view: plays the view's animator state named like the entity's current state
    /// whenever that state changes.
    /// </summary>
    public class EntityAnimation : MonoBehaviour
    {
        private RootState _fsm;
        private Animator _animator;
        private string _state;

        public void Init(RootState fsm)
        {
            _fsm = fsm;
            _animator = GetComponent<Animator>();
        }

        protected void Update()
        {
            if (_fsm == null || !_fsm.IsRun || _animator == null || _fsm.CurrentState.Name == _state)
                return;

            _state = _fsm.CurrentState.Name;
            _animator.SetTrigger(_state);
        }
    }
}
