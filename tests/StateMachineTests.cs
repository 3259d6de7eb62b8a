/*
 * Tests the hierarchical state machine built with StateMachineBuilder. They cover stacking
 * children with PushState and PopState, swapping siblings with ChangeState, delivering
 * MessageRouter messages along the active chain, and the lifecycle calls made on plain objects
 * attached to states. Each test records callbacks in one shared list and compares the whole
 * sequence, so the order of the entries is part of what is checked.
 */
using System.Collections.Generic;
using Kernel.HSM;
using Xunit;

public class StateMachineTests
{
    /// <summary>
    /// An empty class, used only so that messages can be routed by its type.
    /// </summary>
    private class Ping { }

    /// <summary>A plain state object: the machine calls its own non-public lifecycle methods.</summary>
    private class Plain
    {
        private readonly string _name;
        private readonly List<string> _log;

        public Plain(string name, List<string> log)
        {
            _name = name;
            _log = log;
        }

        private void Awake() => _log.Add(_name + ".Awake");
        /// <summary>
        /// Start is protected and the rest are private, yet the expected log contains them all, so
        /// non-public methods are found.
        /// </summary>
        protected void Start() => _log.Add(_name + ".Start");
        private void OnEnter() => _log.Add(_name + ".OnEnter");
        private void OnExit() => _log.Add(_name + ".OnExit");
        private void Update() => _log.Add(_name + ".Update");
        private void OnDestroy() => _log.Add(_name + ".OnDestroy");
        /// <summary>
        /// Reset is public but never appears in the expected log, so it is not treated as a
        /// lifecycle call.
        /// </summary>
        public void Reset() => _log.Add(_name + ".Reset");
    }

    /// <summary>
    /// The test passes this object to Concrete on Root after a null, and expects its Updates
    /// counter to stay 0.
    /// </summary>
    private class PublicUpdate
    {
        public int Updates;
        public void Update() => Updates++;
    }

    [Fact]
    public void PushCoversTheChildAndPopReturnsToItWithoutReEntering()
    {
        var log = new List<string>();
        var fsm = new StateMachineBuilder("test")
            .State("Main")
                .State("A").Enter(s => log.Add("A in")).Exit(s => log.Add("A out")).Update(s => log.Add("A tick")).End()
                .State("B").Enter(s => log.Add("B in")).Exit(s => log.Add("B out")).Update(s => log.Add("B tick")).End()
            .End()
            .Build();
        fsm.Run("Main");
        var main = fsm.CurrentState;

        main.PushState("A");
        main.PushState("B");
        // B is already on top, so this second push adds no second "B in" to the log.
        main.PushState("B");
        // Only the top of the stack ticks: A is covered by B and logs no "A tick" here.
        fsm.Update();
        Assert.Equal("B", fsm.CurrentState.Name);
        // Popping B exits it, and A becomes current again without a second "A in".
        fsm.CurrentState.PopState();
        fsm.Update();

        Assert.Equal(new[] { "A in", "B in", "B tick", "B out", "A tick" }, log);
        Assert.Equal("A", main.ActiveChild.Name);
        // ChangeState replaces A on the stack with B instead of stacking on it, so the single pop
        // below leaves Main with no active child.
        fsm.CurrentState.ChangeState("B");
        fsm.CurrentState.PopState();
        Assert.Null(main.ActiveChild);
    }

    [Fact]
    public void AMessageGoesToTheDeepestActiveStateOrItsNearestAncestorWithAHandler()
    {
        var log = new List<string>();
        var fsm = new StateMachineBuilder("test")
            .State("Root").Message<Ping>((s, m) => log.Add("Root got it in " + s.Name))
                .State("Main")
                    .State("Dialog").Message<string>((s, m) => log.Add("Dialog " + m)).Exit(s => MessageRouter.Publish("late")).End()
                    .State("Other").Message<Ping>((s, m) => log.Add("Other")).End()
                .End()
            .End()
            .Build();
        fsm.Run("Root");
        fsm.CurrentState.PushState("Main");
        fsm.CurrentState.PushState("Other");
        // ChangeState swaps Other for Dialog, so Other's Ping handler is never reached.
        fsm.CurrentState.ChangeState("Dialog");

        // Dialog and Main have no Ping handler, so Root takes it. The state passed to the handler
        // is Root, the owner of the handler, not the deepest state.
        MessageRouter.Publish(new Ping());
        MessageRouter.Publish("first");
        // Dialog's Exit publishes "late" while it is leaving, and the expected log has no "Dialog
        // late".
        fsm.CurrentState.PopState();
        MessageRouter.Publish("after pop");
        // After Terminate, the Ping below no longer reaches Root's handler.
        fsm.Terminate();
        MessageRouter.Publish(new Ping());

        Assert.Equal(new[] { "Root got it in Root", "Dialog first" }, log);
    }

    [Fact]
    public void PlainStateObjectsGetTheirOwnLifecycleCallsInOrder()
    {
        var log = new List<string>();
        var shared = new Plain("shared", log);
        var ticking = new PublicUpdate();
        var fsm = new StateMachineBuilder("test")
            .State("Root").Concrete(new Plain("root", log)).Concrete(null).Concrete(ticking)
                .Enter(s => log.Add("root entered"))
                .State("X").Concrete(shared).Exit(s => log.Add("X exited")).End()
                .State("Y", shared).End()
            .End()
            .Build();
        // Both Awake entries come before "built", so Awake runs during Build. The shared object
        // gets only one Awake, although it backs both X and Y.
        log.Add("built");

        fsm.Run("Root");
        fsm.CurrentState.PushState("X");
        // Root is a parent of X rather than a covered sibling, so both tick: "root.Update", then
        // "shared.Update".
        fsm.Update();
        // X is already current, so changing to X adds nothing to the log.
        fsm.CurrentState.ChangeState("X");
        // Leaving X runs its Exit lambda before the object's OnExit. Entering Y calls
        // shared.OnEnter with no second Start, because the object has already started.
        fsm.CurrentState.ChangeState("Y");
        // Terminate exits the deepest state first, then calls OnDestroy once per object, in the
        // same order as Awake.
        fsm.Terminate();

        Assert.Equal(new[]
        {
            "root.Awake", "shared.Awake", "built",
            "root.Start", "root.OnEnter", "root entered",
            "shared.Start", "shared.OnEnter",
            "root.Update", "shared.Update",
            "X exited", "shared.OnExit", "shared.OnEnter",
            "shared.OnExit", "root.OnExit", "root.OnDestroy", "shared.OnDestroy",
        }, log);
        Assert.Equal(0, ticking.Updates);
    }
}
