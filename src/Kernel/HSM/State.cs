using System;
using System.Collections.Generic;
using System.Linq;

namespace Kernel.HSM
{
    /// <summary>
    /// A node of a hierarchical state machine. Each state keeps a stack of active children: the
    /// top one is the active child, the ones below it stay entered but get no updates, events or
    /// messages until the top is popped.
    /// </summary>
    public class State
    {
        private readonly List<State> _children = new List<State>();
        private readonly List<State> _stack = new List<State>();
        private int _entryCount;

        internal readonly List<object> Concretes = new List<object>();
        internal readonly List<Action<State>> StartHandlers = new List<Action<State>>();
        internal readonly List<Action<State>> EnterHandlers = new List<Action<State>>();
        internal readonly List<Action<State>> ExitHandlers = new List<Action<State>>();
        internal readonly List<Action<State>> UpdateHandlers = new List<Action<State>>();
        internal readonly Dictionary<string, List<Action<State>>> EventHandlers = new Dictionary<string, List<Action<State>>>();
        internal readonly Dictionary<Type, List<Action<State, object>>> MessageHandlers = new Dictionary<Type, List<Action<State, object>>>();

        internal State(string name, State parent)
        {
            Name = name;
            Parent = parent;
            Root = parent == null ? (RootState)this : parent.Root;
        }

        public string Name { get; }

        /// <summary>
        /// The child on top of this state's stack, or null.
        /// </summary>
        public State ActiveChild
        {
            get
            {
                var top = _stack.Count > 0 ? _stack[_stack.Count - 1] : null;
                return top != null && top.IsActive ? top : null;
            }
        }

        internal State Parent { get; }

        internal RootState Root { get; }

        internal IEnumerable<State> Children => _children;

        /// <summary>
        /// Entered and not being exited.
        /// </summary>
        internal bool IsActive { get; set; }

        internal bool Started { get; set; }

        /// <summary>
        /// Enters the named child of this state on top of its stack. Pushing the child already on
        /// top is ignored unless CanTransitSelf; pushing a child further down the stack exits it
        /// there first.
        /// </summary>
        public void PushState(string childName)
        {
            var child = FindChild(childName);
            if (!CanTransit() || (ActiveChild == child && !Root.CanTransitSelf))
                return;

            ExitChild(child);
            EnterChild(child, _stack.Count);
        }

        /// <summary>
        /// Exits this state; its parent returns to the entry below it, or to no active child.
        /// </summary>
        public void PopState()
        {
            if (Parent != null && CanTransit())
                Parent.ExitChild(this);
        }

        /// <summary>
        /// Exits this state and enters the named sibling in its place. Changing to itself is
        /// ignored unless CanTransitSelf.
        /// </summary>
        public void ChangeState(string siblingName)
        {
            if (Parent == null)
                return;

            var target = Parent.FindChild(siblingName);
            if (!CanTransit() || (target == this && !Root.CanTransitSelf))
                return;

            var index = Parent._stack.IndexOf(this);
            Parent.ExitChild(this);

            var targetIndex = Parent._stack.IndexOf(target);
            if (targetIndex >= 0)
            {
                Parent.ExitChild(target);
                if (targetIndex < index)
                    index--;
            }

            if (Parent.IsActive && Root.IsRun)
                Parent.EnterChild(target, Math.Min(index, Parent._stack.Count));
        }

        /// <summary>
        /// Raises the event on every active state of the machine, from the top-level state down.
        /// </summary>
        public void BroadcastEvent(string eventName, EventArgs args = null)
        {
            if (!Root.IsRun)
                return;

            foreach (var state in Root.ActiveChain())
            {
                if (state.IsActive)
                    state.HandleEvent(eventName);
            }
        }

        internal State AddChild(string name)
        {
            if (_children.Any(c => c.Name == name))
                throw new ArgumentException("State '" + Name + "' already has a child state '" + name + "'.");

            var child = new State(name, this);
            _children.Add(child);
            return child;
        }

        internal State FindChild(string name)
        {
            var child = _children.Find(c => c.Name == name);
            if (child == null)
                throw new ArgumentException("State '" + Name + "' has no child state '" + name + "'.");

            return child;
        }

        internal void EnterChild(State child, int index)
        {
            _stack.Insert(index, child);
            child.Enter();
        }

        internal void ExitChild(State child)
        {
            if (!_stack.Contains(child))
                return;

            child.Exit();
            _stack.Remove(child);
        }

        internal void ExitAllChildren()
        {
            while (_stack.Count > 0)
                ExitChild(_stack[_stack.Count - 1]);
        }

        /// <summary>
        /// Runs the handlers for the event; false when this state has none.
        /// </summary>
        internal bool HandleEvent(string eventName)
        {
            if (!EventHandlers.TryGetValue(eventName, out var handlers))
                return false;

            Run(handlers.ToArray(), _entryCount, h => h(this));
            return true;
        }

        internal bool HandleMessage(Type type, object message)
        {
            if (!MessageHandlers.TryGetValue(type, out var handlers))
                return false;

            Run(handlers.ToArray(), _entryCount, h => h(this, message));
            return true;
        }

        internal void DoUpdate()
        {
            var entry = _entryCount;
            foreach (var concrete in Concretes)
            {
                if (!IsCurrentEntry(entry))
                    return;

                ConcreteMethods.Invoke(concrete, "Update");
            }

            Run(UpdateHandlers.ToArray(), entry, h => h(this));
        }

        private void Enter()
        {
            IsActive = true;
            var entry = ++_entryCount;

            // Start runs once per Run of the machine, before the first OnEnter.
            if (!Started)
            {
                Started = true;
                foreach (var concrete in Concretes)
                {
                    if (!IsCurrentEntry(entry))
                        return;

                    Root.StartConcrete(concrete);
                }

                Run(StartHandlers.ToArray(), entry, h => h(this));
            }

            foreach (var concrete in Concretes)
            {
                if (!IsCurrentEntry(entry))
                    return;

                ConcreteMethods.Invoke(concrete, "OnEnter");
            }

            Run(EnterHandlers.ToArray(), entry, h => h(this));
        }

        private void Exit()
        {
            if (!IsActive)
                return;

            // Marked inactive first: messages and events raised while it exits skip this state
            // and its children.
            IsActive = false;
            ExitAllChildren();

            foreach (var handler in ExitHandlers.ToArray())
                handler(this);

            foreach (var concrete in Concretes)
                ConcreteMethods.Invoke(concrete, "OnExit");
        }

        private bool CanTransit()
        {
            return IsActive && Root.IsRun;
        }

        private bool IsCurrentEntry(int entry)
        {
            return IsActive && _entryCount == entry;
        }

        /// <summary>
        /// Runs the handlers in order, stopping once a handler has exited (or re-entered) this
        /// state.
        /// </summary>
        private void Run<T>(T[] handlers, int entry, Action<T> invoke)
        {
            foreach (var handler in handlers)
            {
                if (!IsCurrentEntry(entry))
                    return;

                invoke(handler);
            }
        }
    }
}
