using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Kernel.HSM
{
    /// <summary>
    /// The machine built by StateMachineBuilder: an unnamed node whose children are the top-level
    /// states.
    /// </summary>
    public class RootState : State
    {
        private readonly List<object> _concretes = new List<object>();
        private readonly HashSet<object> _startedConcretes = new HashSet<object>(ReferenceEqualityComparer.Instance);
        private readonly Dictionary<Type, Func<RootState, IDisposable>> _messageTypes = new Dictionary<Type, Func<RootState, IDisposable>>();
        private readonly List<IDisposable> _subscriptions = new List<IDisposable>();
        private bool _terminated;

        internal RootState(string name) : base(name, null)
        {
        }

        public bool IsRun { get; private set; }

        /// <summary>
        /// Lets ChangeState and PushState re-enter the state they target when it is already the
        /// active one.
        /// </summary>
        public bool CanTransitSelf { get; set; }

        /// <summary>
        /// The deepest active state, or the machine itself when no state is active.
        /// </summary>
        public State CurrentState
        {
            get
            {
                State state = this;
                while (state.ActiveChild != null)
                    state = state.ActiveChild;

                return state;
            }
        }

        /// <summary>
        /// Enters the named top-level state. A running machine is stopped first; Start hooks run
        /// again on each state's first activation after this call.
        /// </summary>
        public void Run(string stateName)
        {
            var state = FindChild(stateName);
            if (_terminated)
                return;

            Stop();

            foreach (var node in Nodes(this))
                node.Started = false;
            _startedConcretes.Clear();

            IsRun = true;
            IsActive = true;
            foreach (var subscribe in _messageTypes.Values)
                _subscriptions.Add(subscribe(this));

            EnterChild(state, 0);
        }

        /// <summary>
        /// Updates the active states from the top-level state down: concrete Update methods, then
        /// Update handlers.
        /// </summary>
        public void Update()
        {
            if (!IsRun)
                return;

            var state = ActiveChild;
            while (state != null && IsRun)
            {
                state.DoUpdate();
                if (!state.IsActive)
                    break;

                state = state.ActiveChild;
            }
        }

        /// <summary>
        /// Exits every active state; the machine can be run again.
        /// </summary>
        public void Stop()
        {
            if (!IsRun)
                return;

            IsRun = false;
            IsActive = false;
            foreach (var subscription in _subscriptions)
                subscription.Dispose();
            _subscriptions.Clear();

            ExitAllChildren();
        }

        /// <summary>
        /// Stops the machine and calls OnDestroy once on each concrete object.
        /// </summary>
        public void Terminate()
        {
            if (_terminated)
                return;

            Stop();
            _terminated = true;
            foreach (var concrete in _concretes)
                ConcreteMethods.Invoke(concrete, "OnDestroy");
        }

        /// <summary>
        /// Raises the event on the current state only.
        /// </summary>
        public void TriggerEvent(string eventName, EventArgs args = null)
        {
            if (IsRun)
                CurrentState.HandleEvent(eventName);
        }

        /// <summary>
        /// Raises the event on the current state, or on the nearest ancestor that handles it.
        /// </summary>
        public void TriggerEventUpwards(string eventName, EventArgs args = null)
        {
            for (var state = CurrentState; IsRun && state != null; state = state.Parent)
            {
                if (state.HandleEvent(eventName))
                    return;
            }
        }

        /// <summary>
        /// Calls Awake once on each concrete object of the tree, in tree order.
        /// </summary>
        internal void Awake()
        {
            foreach (var concrete in Nodes(this).SelectMany(n => n.Concretes))
            {
                if (!_concretes.Contains(concrete, ReferenceEqualityComparer.Instance))
                    _concretes.Add(concrete);
            }

            foreach (var concrete in _concretes)
                ConcreteMethods.Invoke(concrete, "Awake");
        }

        internal void StartConcrete(object concrete)
        {
            if (_startedConcretes.Add(concrete))
                ConcreteMethods.Invoke(concrete, "Start");
        }

        internal void AddMessageType(Type type, Func<RootState, IDisposable> subscribe)
        {
            if (!_messageTypes.ContainsKey(type))
                _messageTypes.Add(type, subscribe);
        }

        /// <summary>
        /// A message goes to the current state, or, when that state has no handler for it, to the
        /// nearest active ancestor that has one.
        /// </summary>
        internal void Dispatch(Type type, object message)
        {
            for (var state = CurrentState; IsRun && state != null; state = state.Parent)
            {
                if (state.HandleMessage(type, message))
                    return;
            }
        }

        /// <summary>
        /// The active states from the top-level state down to the current state.
        /// </summary>
        internal List<State> ActiveChain()
        {
            var chain = new List<State>();
            for (var state = ActiveChild; state != null; state = state.ActiveChild)
                chain.Add(state);

            return chain;
        }

        private static IEnumerable<State> Nodes(State state)
        {
            yield return state;
            foreach (var node in state.Children.SelectMany(Nodes))
                yield return node;
        }
    }

    /// <summary>
    /// Calls a concrete state object's own parameterless non-public instance method by name
    /// (Awake, Start, OnEnter, OnExit, Update, OnDestroy), if it has one. Public methods of the
    /// same names are the object's own API and are not called.
    /// </summary>
    internal static class ConcreteMethods
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Invoke(object target, string name)
        {
            var method = Find(target.GetType(), name);
            if (method == null)
                return;

            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static MethodInfo Find(Type type, string name)
        {
            lock (_methods)
            {
                if (_methods.TryGetValue((type, name), out var method))
                    return method;

                // The most derived declaration wins; this also finds private methods of base types.
                // The engine's own base classes (MonoBehaviour...) are not searched.
                for (var t = type; t != null && method == null && t.Namespace != "UnityEngine"; t = t.BaseType)
                {
                    method = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
                    if (method != null && (method.ReturnType != typeof(void) || method.IsPublic || method.ContainsGenericParameters))
                        method = null;
                }

                _methods[(type, name)] = method;
                return method;
            }
        }
    }
}
