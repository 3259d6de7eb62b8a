/*
 * Drives a character's Spine skeleton with a hierarchical state machine, choosing idle, sad and
 * order animations from the character's Progress value and from order events. Init stores the
 * Character and starts Root, which subscribes to CharacterStateChangedMessage. A DelayOrder
 * message for this character raises WAIT_ORDER, which pushes Selector. Order and CompleteOrder
 * raise ORDER, ORDER_SUCCESS or ORDER_FAILED, and each of these pushes a half-second delay state
 * before its animation. The flag set by SetupAnimations is read when IdleVariant and SadEnter are
 * entered.
 */
using System;
using System.Collections.Generic;
using Components;
using Data;
using Kernel.HSM;
using Spine;
using Types;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Contexts.Game.Components
{
    public class CharacterGameAnimation : MonoBehaviourFSM
    {
        [SerializeField]
        private Spine.Unity.SkeletonAnimation _skeletonAnimation;

        /// <summary>
        /// Storm effect object. It is hidden on enable and shown only when OrderFailedProcess is
        /// entered.
        /// </summary>
        [SerializeField]
        private Transform _cloudStorm;
        
        /// <summary>
        /// Makeup effect object. It is hidden on enable and toggled by ShowInteractAnimation.
        /// </summary>
        [SerializeField]
        private Transform _makeup;

        /// <summary>
        /// Pool that IdleVariant draws from when simple animations are off. The simple list below
        /// is the same list without "idle_test".
        /// </summary>
        private static List<string> _idleNormalVariants = new List<string>
        {
            "idle_4",
            "idle_clock",
            "idle_test",
            "idle_wait2"
        };

        private static List<string> _idleSimpleVariants = new List<string>
        {
            "idle_4",
            "idle_clock",
            "idle_wait2"
        };

        /// <summary>
        /// Pool that SadVariant draws from, used whether or not simple animations are on.
        /// </summary>
        private static List<string> _sadVariants = new List<string>
        {
            "dreaminess_4",
            "dreaminess_clock"
        };

        private Character _character;
        
        /// <summary>
        /// True when any current order's group declaration asks for simple animations. Set only by
        /// SetupAnimations.
        /// </summary>
        private bool _isSimpleAnimation;

        /// <summary>
        /// Both effect objects start hidden each time the component is enabled, so a storm shown
        /// after a failed order does not stay visible across a disable and enable.
        /// </summary>
        protected void OnEnable()
        {
            _cloudStorm.SetActive(false);
            _makeup.SetActive(false);
        }

        public void Init(Character character)
        {
            _character = character;
            FSM.Run("Root");
        }

        /// <summary>
        /// Walks the orders in sequence and sets the flag at the first order whose OrderData and
        /// group CharDeclarationData both exist and whose SimpleAnimations is true. Orders missing
        /// from either dictionary are skipped, and an empty list leaves the flag false.
        /// </summary>
        public void SetupAnimations(List<string> orders, Dictionary<string, OrderData> ordersData,
            Dictionary<string, CharDeclarationData> declarationsData)
        {
            // Reset first so a flag from an earlier set of orders does not survive.
            _isSimpleAnimation = false;

            foreach (var order in orders)
            {
                if (!ordersData.TryGetValue(order, out var orderData))
                {
                    continue;
                }
                
                if (!declarationsData.TryGetValue(orderData.Group, out var declarationData))
                {
                    continue;
                }

                if (declarationData.SimpleAnimations)
                {
                    _isSimpleAnimation = true;
                    
                    return;
                }
            }
        }

        /// <summary>
        /// These locals are captured by the state lambdas and shared by all states. track holds the
        /// last started TrackEntry for completion checks, and timer is reused as each state's
        /// countdown, so each timed state reloads it on Enter.
        /// </summary>
        protected override RootState CreateFsm()
        {
            IDisposable disposable = null;
            TrackEntry track = null;
            var timer = 0f;
            var sadEntered = false;

            return new StateMachineBuilder(GetType().Name)
                .State("Root")
                .Enter(state =>
                {
                    // Clearing sadEntered here means the dreaminess_2 lead-in plays only on the
                    // first sad period after each Root entry. Later returns to sadness go straight
                    // to the looping Sad state.
                    sadEntered = false;
                    // The subscription lasts as long as Root is active. Exit disposes it so a
                    // stopped machine no longer reacts to state messages.
                    disposable = MessageRouter.Subscribe<CharacterStateChangedMessage>(CharacterStateChangedMessageHandler);
                })
                .Exit(state =>
                {
                    if (disposable != null)
                    {
                        disposable.Dispose();
                        disposable = null;
                    }
                })
                .Event("WAIT_ORDER", state =>
                {
                    state.PushState("Selector");
                })
                .Event("ORDER", state =>
                {
                    state.PushState("Order");
                })
                .Event("ORDER_SUCCESS", state =>
                {
                    state.PushState("OrderSuccess");
                })
                .Event("ORDER_FAILED", state =>
                {
                    state.PushState("OrderFailed");
                })
                .State("Selector")
                .Enter(state =>
                {
                    // Selector only routes and plays nothing itself: Progress above 0.5 goes to
                    // Idle, and 0.5 or below goes to sadness. The exit thresholds in Idle (0.45),
                    // IdleOtherLoop (0.49) and Sad (0.51) form a band. For example, 0.48 keeps
                    // Idle running, but a fresh Selector pass at 0.48 routes to Sad.
                    if (_character.Progress > 0.5f)
                    {
                        state.ChangeState("Idle");
                        return;
                    }

                    state.ChangeState(sadEntered ? "Sad" : "SadEnter");
                })
                .End()
                .State("Idle")
                .Enter(state =>
                {
                    // Half the time Idle hands off at once to the idle_2 then idle_3 branch
                    // instead of looping idle_1.
                    if (UnityEngine.Random.value > 0.5f)
                    {
                        state.ChangeState("IdleOther");
                        return;
                    }
                    
                    // idle_1 loops at 0.66 speed for 4 to 8 seconds before one random variant
                    // plays.
                    timer = UnityEngine.Random.Range(4f, 8f);
                    
                    track = Animate("idle_1", true);
                    track.TimeScale = 0.66f;
                })
                .Update(state =>
                {
                    if (_character.Progress < 0.45f)
                    {
                        state.ChangeState("Selector");
                        return;
                    }
                    
                    // The decrement inside the condition counts down and tests in one step. The
                    // variant then returns through Selector, so mood is checked again after every
                    // variant.
                    if ((timer -= Time.deltaTime) <= 0f)
                    {
                        state.ChangeState("IdleVariant");
                    }
                })
                .End()
                .State("IdleOther")
                .Enter(state =>
                {
                    track = Animate("idle_2");
                })
                .Update(state =>
                {
                    // idle_2 does not loop. Once it finishes, the looping idle_3 takes over.
                    if (track.IsComplete)
                    {
                        state.ChangeState("IdleOtherLoop");
                    }
                })
                .End()
                .State("IdleOtherLoop")
                .Enter(state =>
                {
                    timer = UnityEngine.Random.Range(4f, 8f);
                    track = Animate("idle_3", true);
                })
                .Update(state =>
                {
                    if (_character.Progress < 0.49f)
                    {
                        state.ChangeState("Selector");
                        return;
                    }
                    
                    if ((timer -= Time.deltaTime) <= 0f)
                    {
                        state.ChangeState("IdleVariant");
                    }
                })
                .End()
                .State("IdleVariant")
                .Enter(state =>
                {
                    // The list is chosen at each entry, so a later SetupAnimations call changes
                    // which variants are drawn.
                    var animations = _isSimpleAnimation ? _idleSimpleVariants : _idleNormalVariants;
                    track = Animate(animations.GetRandom());
                })
                .Update(state =>
                {
                    if (track.IsComplete)
                    {
                        state.ChangeState("Selector");
                    }
                })
                .End()
                .State("SadEnter")
                .Enter(state =>
                {
                    // Set before the simple-animation shortcut, so later sad passes skip the
                    // lead-in in both cases.
                    sadEntered = true;

                    // With simple animations the dreaminess_2 lead-in is skipped entirely.
                    if (_isSimpleAnimation)
                    {
                        state.ChangeState("Sad");
                        return;
                    }
                    
                    track = Animate("dreaminess_2");
                })
                .Update(state =>
                {
                    if (track.IsComplete)
                    {
                        state.ChangeState("Sad");
                    }
                })
                .End()
                .State("Sad")
                .Enter(state =>
                {
                    timer = UnityEngine.Random.Range(4f, 8f);
                    track = Animate("dreaminess_idle", true);
                    track.TimeScale = 0.66f;
                })
                .Update(state =>
                {
                    // Only a rise above 0.51 leaves sadness early. Otherwise, after 4 to 8 seconds
                    // a random sad variant plays and control goes back through Selector.
                    if (_character.Progress > 0.51f)
                    {
                        state.ChangeState("Selector");
                        return;
                    }

                    if ((timer -= Time.deltaTime) <= 0f)
                    {
                        state.ChangeState("SadVariant");
                    }
                })
                .End()
                .State("SadVariant")
                .Enter(state =>
                {
                    track = Animate(_sadVariants.GetRandom());
                })
                .Update(state =>
                {
                    if (track.IsComplete)
                    {
                        state.ChangeState("Selector");
                    }
                })
                .End()
                .State("Order")
                .Enter(state =>
                {
                    // Half-second pause before the Smile animation starts.
                    timer = 0.5f;
                })
                .Update(state =>
                {
                    if ((timer -= Time.deltaTime) <= 0f)
                    {
                        state.ChangeState("OrderProcess");
                    }
                })
                .End()
                .State("OrderProcess")
                .Enter(state =>
                {
                    track = Animate("Smile");
                })
                .Update(state =>
                {
                    // Smile ends early when the character's navigation reports any interaction
                    // other than None, such as one begun through
                    // CharacterNavigation.BeginInteract.
                    if (track.IsComplete || _character.Navigation.InteractState != Types.CharacterInteractState.None)
                    {
                        state.ChangeState("Selector");
                    }
                })
                .End()
                .State("OrderSuccess")
                .Enter(state =>
                {
                    timer = 0.5f;
                })
                .Update(state =>
                {
                    if ((timer -= Time.deltaTime) <= 0f)
                    {
                        state.ChangeState("OrderSuccessProcess");
                    }
                })
                .End()
                .State("OrderSuccessProcess")
                .Enter(state =>
                {
                    // Smile2 starts without its track being kept, and this state has no Update.
                    // The machine stays here until another Root event pushes a new state.
                    Animate("Smile2");
                })
                .End()
                .State("OrderFailed")
                .Enter(state =>
                {
                    timer = 0.5f;
                })
                .Update(state =>
                {
                    if ((timer -= Time.deltaTime) <= 0f)
                    {
                        state.ChangeState("OrderFailedProcess");
                    }
                })
                .End()
                .State("OrderFailedProcess")
                .Enter(state =>
                {
                    // The storm object is shown here and is hidden again only in OnEnable. Like
                    // OrderSuccessProcess, this state waits for the next event.
                    _cloudStorm.SetActive(true);

                    Animate("dreaminess");
                })
                .End()
                .End()
                .Build();
        }

        /// <summary>
        /// Only Makeup is handled. Every other value, None included, is logged as an error and
        /// changes nothing.
        /// </summary>
        public void ShowInteractAnimation(CharacterInteractState state, bool value)
        {
            switch (state)
            {
                case CharacterInteractState.Makeup:
                    _makeup.SetActive(value);
                    break;

                default:
                    Debug.LogError($"Unknown interact state: {state}");
                    break;
            }
        }

        public void Order()
        {
            // Triggered upwards so that the Root-level ORDER handler receives it whichever child
            // state is current.
            FSM.TriggerEventUpwards("ORDER");
        }

        public void CompleteOrder(bool isSuccess)
        {
            FSM.TriggerEventUpwards(isSuccess ? "ORDER_SUCCESS" : "ORDER_FAILED");
        }

        /// <summary>
        /// Every animation goes to Spine track 0, so each call replaces whatever that track was
        /// playing. The states poll the returned TrackEntry for IsComplete or slow it with
        /// TimeScale.
        /// </summary>
        private TrackEntry Animate(string animationName, bool loop = false)
        {
            return _skeletonAnimation.AnimationState.SetAnimation(0, animationName, loop);
        }

        protected void CharacterStateChangedMessageHandler(CharacterStateChangedMessage message)
        {
            // Messages arrive for every character, so those about other characters are ignored.
            if (message.Character != _character)
            {
                return;
            }
            
            switch (message.State)
            {
                // CharacterNavigation publishes DelayOrder when the character reaches its scene
                // waypoint. This is the only message that starts the idle/sad animation cycle.
                case CharacterState.DelayOrder:
                    FSM.TriggerEventUpwards("WAIT_ORDER");
                    break;
            }
        }
    }
}
