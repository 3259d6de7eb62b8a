/*
 * Slides a door along world X when objects carrying DoorTrigger enter its 2D trigger, and slides
 * it back after a delay once the last one leaves. A counter of overlapping DoorTrigger colliders
 * turns many enters and exits into one OPEN and one CLOSE event. Root turns these events into the
 * Open or Close state, and both go to Idle once their tween has started. All tweens share one
 * target object, so a new move kills the previous tween instead of fighting it.
 */
using DG.Tweening;
using Kernel.HSM;
using UnityEngine;

namespace Contexts.Game.Components
{
    public class Door : MonoBehaviour
    {
        [SerializeField]
        private Transform _door;
        
        /// <summary>
        /// World X position passed to DOMoveX on opening.
        /// </summary>
        [SerializeField]
        private float _openOffset = 1f;
        
        [SerializeField]
        private float _openDuration = 1f;
        
        [SerializeField]
        private float _closeDuration = 1f;
        
        [SerializeField]
        private float _closeDelay = 1f;
        
        /// <summary>
        /// World X position passed to DOMoveX on closing.
        /// </summary>
        [SerializeField]
        private float _closeOffset;

        private RootState _fsm;
        
        /// <summary>
        /// Number of DoorTrigger colliders now overlapping.
        /// </summary>
        private int _counter;
        
        private object _tweenTarget = new object();

        protected void Start()
        {
            var timer = 0f;
            
            // Door is a plain MonoBehaviour, so the machine is built here and ticked from Update.
            _fsm = new StateMachineBuilder(name)
                .State("Root")
                .Event("OPEN", state =>
                {
                    state.PushState("Open");
                })
                .Event("CLOSE", state =>
                {
                    state.PushState("Close");
                })
                .State("Idle")
                .End()
                .State("Open")
                .Enter(state =>
                {
                    DOTween.Kill(_tweenTarget);
                    _door.DOMoveX(_openOffset, _openDuration).SetTarget(_tweenTarget);
                    state.ChangeState("Idle");
                })
                .End()
                .State("Close")
                .Enter(state =>
                {
                    // The delay lives in the Close state. An OPEN arriving during it pushes Open,
                    // and the close tween never starts.
                    timer = _closeDelay;
                })
                .Update(state =>
                {
                    if ((timer -= Time.deltaTime) <= 0f)
                    {
                        DOTween.Kill(_tweenTarget);
                        _door.DOMoveX(_closeOffset, _closeDuration).SetTarget(_tweenTarget);
                        state.ChangeState("Idle");
                    }
                })
                .End()
                .End()
                .Build();
            
            _fsm.Run("Root");
        }

        protected void Update()
        {
            _fsm.Update();
        }

        protected void OnTriggerEnter2D(Collider2D other)
        {
            if (other.GetComponent<DoorTrigger>() != null)
            {
                // Only the first trigger to enter opens the door.
                if (_counter == 0)
                {
                    _fsm.CurrentState.BroadcastEvent("OPEN");
                }

                _counter++;
            }
        }

        protected void OnTriggerExit2D(Collider2D other)
        {
            if (other.GetComponent<DoorTrigger>() != null)
            {
                _counter--;
                // Only the last trigger to leave closes it.
                if (_counter == 0)
                {
                    _fsm.CurrentState.BroadcastEvent("CLOSE");
                }
            }
        }
    }

    public class DoorTrigger : MonoBehaviour
    {
    }
}
