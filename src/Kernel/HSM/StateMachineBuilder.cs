using System;
using System.Collections.Generic;
using System.Linq;

namespace Kernel.HSM
{
    /// <summary>
    /// Fluent builder of a RootState: State opens a state under the open one, End closes it, and
    /// the other calls apply to the open state.
    /// </summary>
    public class StateMachineBuilder
    {
        private readonly RootState _root;
        private State _current;

        /// <param name="name">Only a label for the machine.</param>
        public StateMachineBuilder(string name)
        {
            _root = new RootState(name);
            _current = _root;
        }

        public StateMachineBuilder State(string name)
        {
            _current = _current.AddChild(name);
            return this;
        }

        public StateMachineBuilder State(string name, params object[] concretes)
        {
            State(name);
            foreach (var concrete in concretes ?? Array.Empty<object>())
                Concrete(concrete);

            return this;
        }

        /// <summary>
        /// Attaches a plain object whose own non-public Awake, Start, OnEnter, OnExit, Update and
        /// OnDestroy methods the machine calls. Null is ignored.
        /// </summary>
        public StateMachineBuilder Concrete(object concrete)
        {
            if (concrete != null && !_current.Concretes.Any(c => ReferenceEquals(c, concrete)))
                _current.Concretes.Add(concrete);

            return this;
        }

        /// <summary>
        /// Runs once, on the state's first activation after the machine is run, before Enter.
        /// </summary>
        public StateMachineBuilder Start(Action<State> handler)
        {
            _current.StartHandlers.Add(handler);
            return this;
        }

        public StateMachineBuilder Enter(Action<State> handler)
        {
            _current.EnterHandlers.Add(handler);
            return this;
        }

        public StateMachineBuilder Exit(Action<State> handler)
        {
            _current.ExitHandlers.Add(handler);
            return this;
        }

        public StateMachineBuilder Update(Action<State> handler)
        {
            _current.UpdateHandlers.Add(handler);
            return this;
        }

        public StateMachineBuilder Event(string eventName, Action<State> handler)
        {
            if (!_current.EventHandlers.TryGetValue(eventName, out var handlers))
                _current.EventHandlers[eventName] = handlers = new List<Action<State>>();

            handlers.Add(handler);
            return this;
        }

        /// <summary>
        /// Handles T published through MessageRouter while the state is the current state, or the
        /// nearest active ancestor of the current state with a handler for T.
        /// </summary>
        public StateMachineBuilder Message<T>(Action<State, T> handler)
        {
            if (!_current.MessageHandlers.TryGetValue(typeof(T), out var handlers))
                _current.MessageHandlers[typeof(T)] = handlers = new List<Action<State, object>>();

            handlers.Add((state, message) => handler(state, (T)message));
            _root.AddMessageType(typeof(T), root => MessageRouter.Subscribe<T>(message => root.Dispatch(typeof(T), message)));
            return this;
        }

        public StateMachineBuilder End()
        {
            if (_current == _root)
                throw new InvalidOperationException("End() without an open State().");

            _current = _current.Parent;
            return this;
        }

        /// <summary>
        /// Returns the machine, after calling Awake once on each concrete object.
        /// </summary>
        public RootState Build()
        {
            if (_current != _root)
                throw new InvalidOperationException("State '" + _current.Name + "' is not closed with End().");

            _root.Awake();
            return _root;
        }
    }
}
