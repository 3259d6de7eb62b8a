// Stand-in for UniRx, the reactive extensions library: CompositeDisposable, the AddTo extension,
// ReactiveProperty (a value whose subscribers get the current value at once and every change) and
// MainThreadDispatcher, which runs coroutines on the Unity stand-in's player loop (on a
// hidden behaviour kept across scene loads; PlayerLoop.Frame() steps them).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    /// <summary>
    /// Holds disposables and disposes them together. Clear disposes what it holds and stays usable;
    /// Dispose is for good: anything added afterwards is disposed at once.
    /// </summary>
    public sealed class CompositeDisposable : IDisposable, IEnumerable<IDisposable>
    {
        private readonly List<IDisposable> _items = new List<IDisposable>();

        public bool IsDisposed { get; private set; }

        public void Add(IDisposable item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));
            if (IsDisposed)
                item.Dispose();
            else
                _items.Add(item);
        }

        public void Clear()
        {
            var items = _items.ToArray();
            _items.Clear();
            foreach (var item in items)
                item.Dispose();
        }

        public void Dispose()
        {
            if (IsDisposed)
                return;
            IsDisposed = true;
            Clear();
        }

        public IEnumerator<IDisposable> GetEnumerator() => ((IEnumerable<IDisposable>)_items.ToArray()).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class DisposableExtensions
    {
        /// <summary>Adds the disposable to the container and returns it.</summary>
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            if (container == null)
                throw new ArgumentNullException(nameof(container));
            container.Add(disposable);
            return disposable;
        }
    }

    /// <summary>
    /// A value that tells its subscribers: at once the current value, then each new value set that
    /// differs from the one before.
    /// </summary>
    public class ReactiveProperty<T> : IObservable<T>
    {
        private readonly List<IObserver<T>> _observers = new List<IObserver<T>>();
        private T _value;

        public ReactiveProperty() { }

        public T Value
        {
            get => _value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value))
                    return;
                _value = value;
                foreach (var observer in _observers.ToArray())
                    observer.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            _observers.Add(observer);
            observer.OnNext(_value);
            return new Subscription(() => _observers.Remove(observer));
        }

        private sealed class Subscription : IDisposable
        {
            private Action _dispose;
            public Subscription(Action dispose) => _dispose = dispose;
            public void Dispose()
            {
                _dispose?.Invoke();
                _dispose = null;
            }
        }
    }

    public static class ObservableExtensions
    {
        /// <summary>Calls onNext with each value the source sends until the result is disposed.</summary>
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => source.Subscribe(new Observer<T>(onNext));

        private sealed class Observer<T> : IObserver<T>
        {
            private readonly Action<T> _onNext;
            public Observer(Action<T> onNext) => _onNext = onNext;
            public void OnNext(T value) => _onNext(value);
            public void OnError(Exception error) => throw error;
            public void OnCompleted() { }
        }
    }

    /// <summary>
    /// Runs coroutines for code that has no behaviour of its own, on one object kept across scene
    /// loads (made again if the engine was reset).
    /// </summary>
    public sealed class MainThreadDispatcher : MonoBehaviour
    {
        private static MainThreadDispatcher _instance;

        private static MainThreadDispatcher Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("MainThreadDispatcher");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<MainThreadDispatcher>();
                }
                return _instance;
            }
        }

        public new static Coroutine StartCoroutine(IEnumerator routine) => Instance.Run(routine);

        /// <summary>Here the same as StartCoroutine: stepped once a frame by the player loop.</summary>
        public static void StartUpdateMicroCoroutine(IEnumerator routine) => Instance.Run(routine);

        private Coroutine Run(IEnumerator routine) => base.StartCoroutine(routine);
    }
}
