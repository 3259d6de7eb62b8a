/*
 * Moves a character through one scene visit. It is placed at a free SceneStart path, walks to its
 * assigned scene waypoint, waits for an order, shows feedback, walks to a free SceneGoal path and
 * cleans up. Each step is a state of a linear machine, and every state entry publishes a
 * CharacterStateChangedMessage with the new State, which CharacterGameAnimation reacts to. The
 * machine starts only when Init gets a non-null waypoint. After that, the order outcome arrives
 * through CompleteOrder, and MoveToGoal can jump ahead. While walking, scale and sorting order are
 * interpolated from the remaining distance.
 */
using Components;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Types;
using UnityEngine;

namespace Contexts.Game.Components
{
    public class CharacterNavigation : MonoBehaviourFSM
    {
        /// <summary>
        /// Supplies free start and goal paths by name.
        /// </summary>
        [StaticInject]
        private static Contexts.Game.Systems.CharactersNavigationSystem _navigationSystem;
        
        /// <summary>
        /// Lerp ranges. x is the value when the character is far away (smaller and drawn further
        /// back), and y the value at the near end.
        /// </summary>
        private static Vector2 SortingOrderMinMax = new Vector2(-80f, -1f);
        private static Vector2 ScaleMinMax = new Vector2(0.45f, 1f);
        
        /// <summary>
        /// The waypoint this character occupies. It is marked busy from Init until MoveToGoal is
        /// entered.
        /// </summary>
        private PathInfo _sceneWaypoint;
        
        private float _distance;

        public Character Character { get; private set; }

        public CharacterState State { get; private set; }

        public bool IsOrderComplete { get; private set; }

        public bool IsOrderSuccess { get; private set; }

        public CharacterInteractState InteractState { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            Character = GetComponent<Character>();
        }

        /// <summary>
        /// A null waypoint leaves the machine stopped. Every public method below then does nothing,
        /// because each one checks FSM.IsRun.
        /// </summary>
        public void Init(PathInfo sceneWaypoint)
        {
            _sceneWaypoint = sceneWaypoint;
            
            if (_sceneWaypoint != null)
            {
                FSM.Run("Init");
            }
        }

        protected override RootState CreateFsm()
        {
            // Shared by the state lambdas. distance is the straight-line length measured at the
            // start of each walk and is the denominator of the depth lerp. timer serves each timed
            // state.
            var timer = 0f;
            var distance = 0f;
            PathInfo targetPath = null;

            return new StateMachineBuilder(GetType().Name)
                .State("Init")
                .Enter(state =>
                {
                    // All per-visit values are reset and Idle is published before the character is
                    // placed.
                    InteractState = CharacterInteractState.None;
                    IsOrderComplete = false;
                    Character.Scale = ScaleMinMax.y;
                    Character.SortingOrder = Mathf.RoundToInt(SortingOrderMinMax.y);
                    IsOrderSuccess = false;
                    State = CharacterState.Idle;
                    PublishState();
                    
                    _sceneWaypoint.IsBusy = true;

                    var startPath = _navigationSystem.GetFreePath("SceneStart");
                    targetPath = _sceneWaypoint;
                    
                    // The character jumps to the start waypoint instead of walking there.
                    transform.position = startPath.Waypoint.Position;
                    
                    state.ChangeState("MoveToTarget");
                })
                .End()
                .State("MoveToTarget")
                .Enter(state =>
                {
                    State = CharacterState.MoveToTarget;
                    PublishState();
                    
                    // Measured once on entry. The Update lerps divide the remaining distance by
                    // it.
                    distance = Vector3.Distance(transform.position, targetPath.Waypoint.Position);
                    
                    Character.Pawn.SetMode("Front");
                    Character.Pawn.SetAnimation(PawnAnimationTypes.Walk);
                })
                .Exit(state =>
                {
                    // Snaps to full size and front-most order on leaving, whatever the lerp
                    // reached on the last frame.
                    Character.Scale = ScaleMinMax.y;
                    Character.SortingOrder = Mathf.RoundToInt(SortingOrderMinMax.y);
                })
                .Update(state =>
                {
                    var currentDistance = Vector3.Distance(transform.position, targetPath.Waypoint.Position);
                    // A fraction that runs from 0 at the start to 1 at the waypoint. Example: 10
                    // units at entry with 4 left gives 0.6, so scale is 0.45 + 0.55 × 0.6 = 0.78
                    // and sorting order is lerp(-80, -1, 0.6) = -32.6, rounded to -33.
                    var normalDistance = 1f - (currentDistance / distance);
                    Character.Scale = Mathf.Lerp(ScaleMinMax.x, ScaleMinMax.y, normalDistance);
                    Character.SortingOrder = Mathf.RoundToInt(Mathf.Lerp(SortingOrderMinMax.x, SortingOrderMinMax.y, normalDistance));
                    
                    if (MoveTo(targetPath.Waypoint.Position, Consts.Game.Character.MoveSpeed))
                    {
                        state.ChangeState("DelayWaitOrder");
                    }
                })
                .End()
                .State("DelayWaitOrder")
                .Enter(state =>
                {
                    timer = 0f;
                    // CharacterGameAnimation turns this DelayOrder publish into its WAIT_ORDER
                    // event.
                    State = CharacterState.DelayOrder;
                    PublishState();
                    
                    Character.Pawn.SetAnimation(PawnAnimationTypes.Idle);
                })
                .Update(state =>
                {
                    timer += Time.deltaTime;

                    if (timer >= 0f)
                    {
                        state.ChangeState("WaitOrder");
                    }
                })
                .End()
                .State("WaitOrder")
                .Enter(state =>
                {
                    State = CharacterState.WaitOrder;
                    PublishState();
                    
                    // The order runs through Character: it begins once on entry and advances every
                    // frame while waiting.
                    Character.BeginOrder();
                })
                .Exit(state =>
                {
                    
                })
                .Update(state =>
                {
                    Character.UpdateOrder();
                })
                .End()
                .State("CompleteOrder")
                .Enter(state =>
                {
                    // A 0.6 second hold before feedback. On failure, the bubble is hidden and the
                    // storm effect shown right away.
                    timer = 0.6f;
                    State = CharacterState.CompleteOrder;
                    PublishState();
                    
                    if (!IsOrderSuccess)
                    {
                        Character.ShowBubble(false);
                    }

                    if (!IsOrderSuccess)
                    {
                        Character.Pawn.Fx.ShowStorm(true);
                    }

                    IsOrderComplete = true;
                })
                .Update(state =>
                {
                    timer -= Time.deltaTime;

                    if (timer <= 0f)
                    {
                        state.ChangeState("CompleteFeedback");
                    }
                })
                .End()
                .State("CompleteFeedback")
                .Enter(state =>
                {
                    State = CharacterState.CompleteFeedback;
                    PublishState();
                    // Success holds 1 second and hides the bubble on leaving. Failure holds 0.25
                    // seconds, since its bubble is already hidden. Total stop before walking off
                    // is 1.6 s on success and 0.85 s on failure.
                    timer = IsOrderSuccess ? 1f : 0.25f;
                })
                .Exit(state =>
                {
                    if (IsOrderSuccess)
                    {
                        Character.ShowBubble(false);
                    }
                })
                .Update(state =>
                {
                    timer -= Time.deltaTime;

                    if (timer <= 0f)
                    {
                        state.ChangeState("MoveToGoal");
                    }
                })
                .End()
                .State("MoveToGoal")
                .Enter(state =>
                {
                    State = CharacterState.MoveToGoal;
                    PublishState();
                    
                    // The waypoint is released as soon as the character starts leaving, not when
                    // it arrives at the goal.
                    _sceneWaypoint.IsBusy = false;
                    targetPath = _navigationSystem.GetFreePath("SceneGoal");
                    distance = Vector3.Distance(transform.position, targetPath.Waypoint.Position);

                    // The storm shown in CompleteOrder for a failed order is removed when walking
                    // off.
                    if (!IsOrderSuccess)
                    {
                        Character.Pawn.Fx.ShowStorm(false);
                    }
                    
                    Character.Pawn.SetMode("Back");
                    Character.Pawn.SetAnimation(PawnAnimationTypes.Walk);
                })
                .Update(state =>
                {
                    var currentDistance = Vector3.Distance(transform.position, targetPath.Waypoint.Position);
                    // Unlike MoveToTarget, this fraction runs from 1 down to 0. The character
                    // shrinks from full size toward 0.45 and drops back in sorting order as it
                    // nears the goal.
                    var normalDistance = currentDistance / distance;
                    Character.Scale = Mathf.Lerp(ScaleMinMax.x, ScaleMinMax.y, normalDistance);
                    Character.SortingOrder = Mathf.RoundToInt(Mathf.Lerp(SortingOrderMinMax.x, SortingOrderMinMax.y, normalDistance));
                    
                    if (MoveTo(targetPath.Waypoint.Position, Consts.Game.Character.MoveSpeed))
                    {
                        state.ChangeState("Complete");
                    }
                })
                .End()
                .State("Complete")
                .Enter(state =>
                {
                    State = CharacterState.Complete;
                    PublishState();
                    // Final state, with no Update.
                    Character.Cleanup();
                })
                .End()
                .Build();
        }

        /// <summary>
        /// Ignored when the machine is not running.
        /// </summary>
        public void BeginInteract(CharacterInteractState state)
        {
            if (FSM.IsRun)
            {
                InteractState = state;
                Character.Pawn.Fx.ShowInteractFx(InteractState, true);
            }
        }

        public void EndInteract()
        {
            // Turns off the fx for the current interaction and resets it to None. Does nothing
            // when no interaction is active.
            if (FSM.IsRun && InteractState != CharacterInteractState.None)
            {
                Character.Pawn.Fx.ShowInteractFx(InteractState, false);
                InteractState = CharacterInteractState.None;
            }
        }

        public void CompleteOrder(bool success)
        {
            if (FSM.IsRun)
            {
                // The interaction is ended and the outcome stored before switching, because the
                // Enter of CompleteOrder reads IsOrderSuccess.
                EndInteract();
                IsOrderSuccess = success;
                FSM.CurrentState.ChangeState("CompleteOrder");
            }
        }

        public void MoveToGoal()
        {
            if (FSM.IsRun)
            {
                FSM.CurrentState.ChangeState("MoveToGoal");
            }
        }

        /// <summary>
        /// MoveTowards never overshoots, so the step lands exactly on the target once it is within
        /// one frame's move. That is when this returns true.
        /// </summary>
        private bool MoveTo(Vector3 targetPosition, float speedDelta)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, speedDelta * Time.deltaTime);
            
            return Vector3.Distance(transform.position, targetPosition) <= 0f;
        }

        private void PublishState()
        {
            // Published on every state entry with the current State value.
            MessageRouter.Publish(new CharacterStateChangedMessage
            {
                Character = Character,
                State = State
            });
        }
    }
}
