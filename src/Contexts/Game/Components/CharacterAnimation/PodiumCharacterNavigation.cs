/*
 * Runs one podium character through an endless runway loop on a hierarchical state machine. Init
 * stores the character's index and entry state, then runs "Init". That state shrinks the figure,
 * picks a start point jittered around the "PodiumStart" waypoint and jumps to the entry state.
 * Most stages come in three states. "__X" sets the target or timer. "##X" does the same and also
 * places the character at a random point partway through that stage, so a character can first
 * appear mid-walk. Plain "X" sets the figure, facing and sorting order, then moves or counts down
 * each Update. The front stages run Start, Enter, BeginShow, Show, StandShow and End. The back
 * stages run with the direction inverted, then "PodiumComplete" returns to "__PodiumStart". The
 * local variables captured by the CreateFsm lambdas are the state shared between all the states.
 */
using System;
using Data;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Services.Data;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Contexts.Game.Components.CharacterAnimation {
    public class PodiumCharacterNavigation : global::Components.MonoBehaviourFSM {
        public PodiumCharacter Character { get; private set; }

        private string _initialState;

        protected override void Awake()
        {
            base.Awake();
            // Fetched in Awake, so Init and every state rely on a PodiumCharacter sitting on the
            // same GameObject.
            Character = GetComponent<PodiumCharacter>();
        }

        private void PlayStandAnimation() {
            // About two times in three, a random idle and a random smile play first. Either way,
            // idle_2 and then idle_3 are added at the end, and only idle_3 is passed true.
            if (UnityEngine.Random.value > 0.33f) {
                Character.Figure.SetFrontAnimation(UnityEngine.Random.value > 0.5f ? "idle_1" : "idle_2", false);
                Character.Figure.AddFrontAnimation(UnityEngine.Random.value > 0.5f ? "Smile" : "Smile2", false, 0.33f);
            }
            Character.Figure.AddFrontAnimation("idle_2", false, 0);
            Character.Figure.AddFrontAnimation("idle_3", true, 0);
        }

        bool MoveTo(Vector3 targetPosition, float speedDelta) {
            // Moves at most speedDelta * deltaTime per frame, so with a speed of 2 at 60 fps the
            // step is about 0.033 units. MoveTowards lands exactly on the target once the
            // remaining distance fits within one step. The distance then becomes 0, and only then
            // does the method return true.
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, speedDelta * Time.deltaTime);
            return Vector3.Distance(transform.position, targetPosition) <= 0;
        }

        /// <summary>
        /// Filled by static injection and shared by all instances. Every waypoint position below
        /// comes from its GetFreePath calls.
        /// </summary>
        [Kernel.ServiceLocator.StaticInject]
        private static Systems.CharactersNavigationSystem _navigationSystem;

        /// <summary>
        /// The index staggers where characters stop along each show segment, through showLerpTime.
        /// </summary>
        private int _index;

        /// <summary>
        /// initialState must be the name of one of the states built in CreateFsm, such as
        /// "__PodiumStart" to begin from the start or "##PodiumShow" to appear partway through the
        /// front show.
        /// </summary>
        public void Init(int index, string initialState) {
            _index = index;
            _initialState = initialState;
            FSM.Run("Init");
        }

        protected override RootState CreateFsm() {
            // These locals outlive this call because the state lambdas capture them. timer holds
            // the countdown, targetPoint the current destination and initialPosition this loop's
            // jittered start point.
            float showLerpTime = 0;
            Types.PathInfo podiumStart = null;
            float timer = 0;
            Vector3 targetPoint = Vector3.zero;
            const float initialOffset = 0.2f;
            Vector3 initialPosition = Vector3.zero;
            const float moveSpeed = Consts.Game.Character.PodiumMoveSpeed;
            return new Kernel.HSM.StateMachineBuilder(GetType().Name)
                .State("Init")
                .Enter(state =>
                {
                    // Index 0 gives 0.2 and index 3 gives 0.8, so characters stop at different
                    // fractions of each show segment. Index 4 or higher reaches or passes 1, and
                    // Lerp clamps that to the segment's end.
                    showLerpTime = (1+_index) / 5f;
                    Character.Figure.Size = 0.33f;
                    Character.Figure.InverseDirection = false;
                    podiumStart = _navigationSystem.GetFreePath("PodiumStart");
                    // onUnitSphere has length 1, and casting it to Vector2 drops z. Scaling by 0.2
                    // therefore offsets the start by at most 0.2 units in x and y, and the z of
                    // the waypoint is kept.
                    initialPosition = podiumStart.Waypoint.Position + (Vector3)((Vector2)UnityEngine.Random.onUnitSphere * initialOffset);
                    state.ChangeState(_initialState);
                })
                .End()
                .State("__PodiumStart")
                .Enter(state => {
                    // The normal entry waits 2 to 4 seconds at the start point before walking in.
                    timer = 2 + Random.value * 2;
                    state.ChangeState("PodiumStart");
                })
                .End()
                .State("##PodiumStart")
                .Enter(state => {
                    // The mid-loop entry waits only 0 to 2 seconds, so characters placed here do
                    // not all hold for the full delay.
                    timer = Random.value * 2;
                    state.ChangeState("PodiumStart");
                })
                .End()
                .State("PodiumStart")
                .Enter(state => {
                    Character.Figure.SetFigure("Idle");
                    Character.Figure.InverseDirection = false;
                    // Sorting follows height, so a character lower on screen draws over one above
                    // it. For example, y = -1.5 gives order 15.
                    Character.SortingOrder = (int)(-initialPosition.y * 10);
                    // The character snaps to the jittered start on every loop. After
                    // "PodiumComplete" it is usually already standing there.
                    transform.position = initialPosition;
                })
                .Update(state =>
                {
                    timer -= Time.deltaTime;
                    if (timer <= 0)
                    {
                        // Leaving through "__PodiumEnter" sets targetPoint before "PodiumEnter"
                        // starts moving toward it.
                        state.ChangeState("__PodiumEnter");
                    }
                })
                .End()
                .State("__PodiumEnter")
                .Enter(state => {
                    targetPoint = _navigationSystem.GetFreePath("PodiumEnter").Waypoint.Position;
                    state.ChangeState("PodiumEnter");
                })
                .End()
                .State("##PodiumEnter")
                .Enter(state => {
                    targetPoint = _navigationSystem.GetFreePath("PodiumEnter").Waypoint.Position;
                    // The character is placed a random fraction of the way between its start point
                    // and the enter waypoint, as if it had already been walking.
                    transform.position = Vector3.Lerp(initialPosition, targetPoint, Random.value);
                    state.ChangeState("PodiumEnter");
                })
                .End()
                .State("PodiumEnter")
                .Enter(state => {
                    Character.Figure.SetFigure("Walk");
                    Character.Figure.InverseDirection = false;
                    // Walking on the front side uses order 1 and standing there uses 2, so a
                    // standing character draws over one walking past it.
                    Character.SortingOrder = 1;
                })
                .Update(state =>
                {
                    // MoveTo reports arrival only on exact contact, so this stage ends on the
                    // frame the character reaches the waypoint.
                    if (MoveTo(targetPoint, moveSpeed))
                    {
                        state.ChangeState("__PodiumBeginShow");
                    }
                })
                .End()
                .State("__PodiumBeginShow")
                .Enter(state => {
                    targetPoint = _navigationSystem.GetFreePath("PodiumBeginShow").Waypoint.Position;
                    state.ChangeState("PodiumBeginShow");
                })
                .End()
                .State("##PodiumBeginShow")
                .Enter(state => {
                    // The stage is treated as starting at the enter waypoint, so the random
                    // placement falls between that waypoint and the begin-show waypoint.
                    var showStart = _navigationSystem.GetFreePath("PodiumEnter").Waypoint.Position;
                    targetPoint = _navigationSystem.GetFreePath("PodiumBeginShow").Waypoint.Position;
                    transform.position = Vector3.Lerp(showStart, targetPoint, Random.value);
                    state.ChangeState("PodiumBeginShow");
                })
                .End()
                .State("PodiumBeginShow")
                .Enter(state => {
                    Character.Figure.SetFigure("Walk");
                    Character.Figure.InverseDirection = false;
                    Character.SortingOrder = 1;
                })
                .Update(state =>
                {
                    if (MoveTo(targetPoint, moveSpeed))
                    {
                        state.ChangeState("__PodiumShow");
                    }
                })
                .End()
                .State("__PodiumShow")
                .Enter(state => {
                    var showStart = _navigationSystem.GetFreePath("PodiumBeginShow").Waypoint.Position;
                    var showEnd = _navigationSystem.GetFreePath("PodiumEndShow").Waypoint.Position;
                    // Each character stops at its own index-based fraction of the front show
                    // segment instead of at the segment's end.
                    targetPoint = Vector3.Lerp(showStart, showEnd, showLerpTime);
                    state.ChangeState("PodiumShow");
                })
                .End()
                .State("##PodiumShow")
                .Enter(state => {
                    var showStart = _navigationSystem.GetFreePath("PodiumBeginShow").Waypoint.Position;
                    var showEnd = _navigationSystem.GetFreePath("PodiumEndShow").Waypoint.Position;
                    targetPoint = Vector3.Lerp(showStart, showEnd, showLerpTime);
                    // Random.Range(0, showLerpTime) is a fraction of the segment from its start to
                    // this character's stop point, so the placement never goes past where the
                    // character would stop.
                    transform.position = Vector3.Lerp(showStart, targetPoint, Random.Range(0,showLerpTime) );
                    state.ChangeState("PodiumShow");
                })
                .End()
                .State("PodiumShow")
                .Enter(state => {
                    Character.Figure.SetFigure("Walk");
                    Character.Figure.InverseDirection = false;
                    Character.SortingOrder = 1;
                })
                .Update(state =>
                {
                    if (MoveTo(targetPoint, moveSpeed))
                    {
                        state.ChangeState("__PodiumStandShow");
                    }
                })
                .End()
                .State("__PodiumStandShow")
                .Enter(state =>
                {
                    // Standing on show lasts 2 to 2.5 seconds.
                    timer = 2 + Random.value / 2;
                    state.ChangeState("PodiumStandShow");
                })
                .End()
                .State("##PodiumStandShow")
                .Enter(state =>
                {
                    var showStart = _navigationSystem.GetFreePath("PodiumBeginShow").Waypoint.Position;
                    var showEnd = _navigationSystem.GetFreePath("PodiumEndShow").Waypoint.Position;
                    // Unlike the walking states, this picks a random point across the whole show
                    // segment, not just up to the character's stop point.
                    transform.position = Vector3.Lerp(showStart, showEnd, Random.value);
                    timer = 2 + Random.value / 2;
                    state.ChangeState("PodiumStandShow");
                })
                .End()
                .State("PodiumStandShow")
                .Enter(state => {
                    Character.Figure.SetFigure("Idle");
                    Character.Figure.InverseDirection = false;
                    Character.SortingOrder = 2;
                    // The figure is set to Idle before the stand animations are played.
                    PlayStandAnimation();
                })
                .Update(state =>
                {
                    timer -= Time.deltaTime;
                    if (timer <= 0)
                    {
                        state.ChangeState("__PodiumEnd");
                    }
                })
                .End()
                .State("__PodiumEnd")
                .Enter(state => {
                    // The end waypoint is only a target here. "PodiumEnd" walks there from
                    // wherever the show ended.
                    targetPoint = _navigationSystem.GetFreePath("PodiumEnd").Waypoint.Position;
                    state.ChangeState("PodiumEnd");
                })
                .End()
                .State("##PodiumEnd")
                .Enter(state => {
                    var showStart = _navigationSystem.GetFreePath("PodiumBeginShow").Waypoint.Position;
                    var showEnd = _navigationSystem.GetFreePath("PodiumEndShow").Waypoint.Position;
                    var showPosition = Vector3.Lerp(showStart, showEnd, Random.value);
                    targetPoint = _navigationSystem.GetFreePath("PodiumEnd").Waypoint.Position;
                    // The position is built in two steps: first a random point on the show
                    // segment, then a random fraction of the way from there to the end waypoint.
                    transform.position = Vector3.Lerp(showPosition, targetPoint, Random.value);
                    state.ChangeState("PodiumEnd");
                })
                .End()
                .State("PodiumEnd")
                .Enter(state => {
                    Character.Figure.SetFigure("Walk");
                    Character.Figure.InverseDirection = false;
                    Character.SortingOrder = 1;
                })
                .Update(state =>
                {
                    if (MoveTo(targetPoint, moveSpeed))
                    {
                        // The back stage starts directly, with no "__" state, because
                        // "PodiumBackEnter" sets its own target in Enter.
                        state.ChangeState("PodiumBackEnter");
                    }
                })
                .End()
                .State("PodiumBackEnter")
                .Enter(state => {
                    Character.Figure.SetFigure("Walk");
                    // The back side of the loop walks with the figure inverted and sorting orders
                    // of -2 for walking and -1 for standing, so it draws under characters on the
                    // front side.
                    Character.Figure.InverseDirection = true;
                    Character.SortingOrder = -2;
                    // Setting the target in Enter means that any entry into this state, including
                    // one straight from Init, has a destination.
                    targetPoint = _navigationSystem.GetFreePath("PodiumBackEnter").Waypoint.Position;
                 })
                .Update(state =>
                {
                    if (MoveTo(targetPoint, moveSpeed))
                    {
                        state.ChangeState("__PodiumBackBeginShow");
                    }
                })
                .End()
                .State("__PodiumBackBeginShow")
                .Enter(state => {
                    targetPoint = _navigationSystem.GetFreePath("PodiumBackBeginShow").Waypoint.Position;
                    state.ChangeState("PodiumBackBeginShow");
                })
                .End()
                .State("##PodiumBackBeginShow")
                .Enter(state => {
                    // The back-side placement runs from the back-enter waypoint toward the back
                    // begin-show waypoint, in the same way as its front-side counterpart.
                    var backShowStart = _navigationSystem.GetFreePath("PodiumBackEnter").Waypoint.Position;
                    targetPoint = _navigationSystem.GetFreePath("PodiumBackBeginShow").Waypoint.Position;
                    transform.position = Vector3.Lerp(backShowStart, targetPoint, Random.value);
                    state.ChangeState("PodiumBackBeginShow");
                })
                .End()
                .State("PodiumBackBeginShow")
                .Enter(state => {
                    Character.Figure.SetFigure("Walk");
                    Character.Figure.InverseDirection = true;
                    Character.SortingOrder = -2;
                })
                .Update(state =>
                {
                    if (MoveTo(targetPoint, moveSpeed))
                    {
                        state.ChangeState("__PodiumBackShow");
                    }
                })
                .End()
                .State("__PodiumBackShow")
                .Enter(state => {
                    var showStart = _navigationSystem.GetFreePath("PodiumBackBeginShow").Waypoint.Position;
                    var showEnd = _navigationSystem.GetFreePath("PodiumBackEndShow").Waypoint.Position;
                    // The same per-index fraction is reused on the back show segment, so each
                    // character keeps its relative slot on both sides.
                    targetPoint = Vector3.Lerp(showStart, showEnd, showLerpTime);
                    state.ChangeState("PodiumBackShow");
                })
                .End()
                .State("##PodiumBackShow")
                .Enter(state => {
                    var showStart = _navigationSystem.GetFreePath("PodiumBackBeginShow").Waypoint.Position;
                    var showEnd = _navigationSystem.GetFreePath("PodiumBackEndShow").Waypoint.Position;
                    targetPoint = Vector3.Lerp(showStart, showEnd, showLerpTime);
                    // The placement is limited to between the segment start and this character's
                    // stop point, so the character never starts past it.
                    transform.position = Vector3.Lerp(showStart, targetPoint, Random.Range(0,showLerpTime));
                    state.ChangeState("PodiumBackShow");
                })
                .End()
                .State("PodiumBackShow")
                .Enter(state => {
                    Character.Figure.SetFigure("Walk");
                    Character.Figure.InverseDirection = true;
                    Character.SortingOrder = -2;
                })
                .Update(state =>
                {
                    if (MoveTo(targetPoint, moveSpeed))
                    {
                        state.ChangeState("__PodiumBackStandShow");
                    }
                })
                .End()
                .State("__PodiumBackStandShow")
                .Enter(state =>
                {
                    // The back stand lasts 2 to 2.5 seconds, the same as the front one.
                    timer = 2 + Random.value / 2;
                    state.ChangeState("PodiumBackStandShow");
                })
                .End()
                .State("##PodiumBackStandShow")
                .Enter(state =>
                {
                    var showStart = _navigationSystem.GetFreePath("PodiumBackBeginShow").Waypoint.Position;
                    var showEnd = _navigationSystem.GetFreePath("PodiumBackEndShow").Waypoint.Position;
                    transform.position = Vector3.Lerp(showStart, showEnd, Random.value);
                    timer = 2 + Random.value / 2;
                    state.ChangeState("PodiumBackStandShow");
                })
                .End()
                .State("PodiumBackStandShow")
                .Enter(state => {
                    Character.Figure.SetFigure("Idle");
                    Character.Figure.InverseDirection = true;
                    // A standing character on the back side gets order -1, above the -2 of
                    // back-side walkers but below everything on the front.
                    Character.SortingOrder = -1;
                    PlayStandAnimation();
                })
                .Update(state =>
                {
                    timer -= Time.deltaTime;
                    if (timer <= 0)
                    {
                        state.ChangeState("__PodiumExit");
                    }
                })
                .End()
                .State("__PodiumExit")
                .Enter(state => {
                    targetPoint = _navigationSystem.GetFreePath("PodiumExit").Waypoint.Position;
                    state.ChangeState("PodiumExit");
                })
                .End()
                .State("##PodiumExit")
                .Enter(state => {
                    // The mid-exit placement starts from the end of the back show segment.
                    var backShowEnd = _navigationSystem.GetFreePath("PodiumBackEndShow").Waypoint.Position;
                    targetPoint = _navigationSystem.GetFreePath("PodiumExit").Waypoint.Position;
                    transform.position = Vector3.Lerp(backShowEnd, targetPoint, Random.value);
                    state.ChangeState("PodiumExit");
                })
                .End()
                .State("PodiumExit")
                .Enter(state => {
                    Character.Figure.SetFigure("Walk");
                    Character.Figure.InverseDirection = true;
                    Character.SortingOrder = -2;
                 })
                .Update(state =>
                {
                    if (MoveTo(targetPoint, moveSpeed))
                    {
                        state.ChangeState("__PodiumComplete");
                    }
                })
                .End()
                .State("__PodiumComplete")
                .Enter(state =>
                {
                    // A new jitter is chosen for every loop, so the character returns to a
                    // slightly different start point each time.
                    initialPosition = podiumStart.Waypoint.Position + (Vector3)((Vector2)UnityEngine.Random.onUnitSphere * initialOffset);
                    targetPoint = initialPosition;
                    state.ChangeState("PodiumComplete");
                 })
                .End()
                .State("##PodiumComplete")
                .Enter(state => {
                    initialPosition = podiumStart.Waypoint.Position + (Vector3)((Vector2)UnityEngine.Random.onUnitSphere * initialOffset);
                    var exit = _navigationSystem.GetFreePath("PodiumExit").Waypoint.Position;
                    targetPoint = initialPosition;
                    // The placement runs from the exit waypoint toward the new start point,
                    // matching the walk that "PodiumComplete" performs.
                    transform.position = Vector3.Lerp(exit, targetPoint, Random.value);
                    state.ChangeState("PodiumComplete");
                 })
                .End()
                .State("PodiumComplete")
                .Enter(state => {
                    Character.Figure.SetFigure("Walk");
                    Character.Figure.InverseDirection = true;
                    Character.SortingOrder = -2;
                 })
                .Update(state =>
                {
                    if (MoveTo(targetPoint, moveSpeed))
                    {
                        // Reaching the start closes the loop. "__PodiumStart" sets a 2 to 4 second
                        // wait, and the cycle repeats without end.
                        state.ChangeState("__PodiumStart");
                    }
                })
                .End()
                .Build();
        }
    }
}
