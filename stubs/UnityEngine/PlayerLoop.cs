// Stand-in for the Unity engine's player loop. The host (example/ or a test) drives it frame by
// frame with PlayerLoop.Frame(); it calls the Unity messages by reflection (non-public ones too),
// honours [DefaultExecutionOrder], steps coroutines and keeps Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<(float time, Action action)> Timers = new List<(float, Action)>();
        private static readonly Queue<Action> NextFrame = new Queue<Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        private static List<MonoBehaviour> _pendingAwake;

        /// <summary>Runs one frame: scene loads, Start, Update, coroutines, LateUpdate.</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            var actions = NextFrame.ToList();
            NextFrame.Clear();
            foreach (var action in actions)
                action();
            foreach (var timer in Timers.Where(t => t.time <= Time.time).ToList())
            {
                Timers.Remove(timer);
                timer.action();
            }
            foreach (var b in Ordered().Where(b => !b.Started && Live(b)))
            {
                if (!Live(b) || b.Started)
                    continue;
                b.Started = true;
                if (Call(b, "Start") is IEnumerator routine)
                    b.StartCoroutine(routine);
            }
            foreach (var b in Ordered().Where(b => b.Started))
                if (Live(b))
                    Call(b, "Update");
            foreach (var c in Coroutines.ToList())
                c.Step();
            foreach (var b in Ordered().Where(b => b.Started))
                if (Live(b))
                    Call(b, "LateUpdate");
        }

        /// <summary>Runs frames until the condition holds; false when maxFrames ran out first.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
                Frame(deltaTime);
            return condition();
        }

        /// <summary>Sends OnApplicationQuit, then destroys every object.</summary>
        public static void Quit()
        {
            foreach (var b in Ordered().Where(Live))
                Call(b, "OnApplicationQuit");
            Reset();
        }

        /// <summary>Destroys every object and scene and clears the clock: a fresh engine.</summary>
        public static void Reset()
        {
            // Objects made while others are destroyed (a tween's runner, say) are destroyed too.
            for (var roots = SceneManager.AllRoots().ToList(); roots.Count > 0; roots = SceneManager.AllRoots().ToList())
                foreach (var root in roots)
                    Object.Destroy(root);
            SceneManager.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            Timers.Clear();
            NextFrame.Clear();
            Time.Clear();
        }

        internal static void OnNextFrame(Action action) => NextFrame.Enqueue(action);

        internal static void After(float seconds, Action action) => Timers.Add((Time.time + seconds, action));

        internal static void Register(Component component)
        {
            if (!(component is MonoBehaviour b))
                return;
            Behaviours.Add(b);
            if (b.gameObject.activeInHierarchy)
                Activate(b);
        }

        /// <summary>Objects built while a scene loads wake together, in execution order, after the build.</summary>
        internal static void BeginSceneBuild() => _pendingAwake = new List<MonoBehaviour>();

        internal static void EndSceneBuild()
        {
            var pending = _pendingAwake;
            _pendingAwake = null;
            foreach (var b in pending.OrderBy(Order))
                if (b.isActiveAndEnabled || b.gameObject.activeInHierarchy)
                    Activate(b);
        }

        internal static void Activate(Transform root)
        {
            foreach (var c in root.Descendants().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.Components).ToList())
                Activate(c);
        }

        internal static void Activate(Component component)
        {
            if (!(component is MonoBehaviour b) || b.Destroyed || b.gameObject == null || !b.gameObject.activeInHierarchy)
                return;
            if (_pendingAwake != null)
            {
                if (!_pendingAwake.Contains(b))
                    _pendingAwake.Add(b);
                return;
            }
            if (!b.Awoken)
            {
                b.Awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.OnEnableCalled && Live(b))
            {
                b.OnEnableCalled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void Deactivate(Component component)
        {
            if (component is MonoBehaviour b && b.OnEnableCalled)
            {
                b.OnEnableCalled = false;
                Call(b, "OnDisable");
            }
        }

        internal static void Destroyed(Component component)
        {
            if (!(component is MonoBehaviour b))
                return;
            StopAllCoroutines(b);
            Behaviours.Remove(b);
            if (b.Awoken)
                Call(b, "OnDestroy");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine routine)
        {
            if (routine == null)
                return;
            routine.Finished = true;
            Coroutines.Remove(routine);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner) =>
            Coroutines.Where(c => c.Owner == owner).ToList().ForEach(StopCoroutine);

        internal static void Finish(Coroutine c) => Coroutines.Remove(c);

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        private static bool Live(MonoBehaviour b) => !b.Destroyed && b.isActiveAndEnabled && b.Awoken;

        private static int Order(MonoBehaviour b) =>
            b.GetType().GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;

        private static List<MonoBehaviour> Ordered() => Behaviours.OrderBy(Order).ToList();

        private static object Call(object target, string name, params object[] args)
        {
            var key = (target.GetType(), name);
            if (!Methods.TryGetValue(key, out var method))
            {
                for (var t = target.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                Methods[key] = method;
            }
            try
            {
                return method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }

    /// <summary>A running coroutine: a stack of enumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _waitingFor;
        internal bool Finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            _stack.Push(routine);
        }

        internal void Step()
        {
            if (Finished)
                return;
            if (Owner != null && (Owner.Destroyed || (Owner.gameObject != null && !Owner.gameObject.activeInHierarchy)))
            {
                PlayerLoop.StopCoroutine(this);
                return;
            }
            if (!Ready(_waitingFor))
                return;
            _waitingFor = null;
            while (_stack.Count > 0)
            {
                var top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                    _stack.Clear();
                    break;
                }
                if (!moved)
                {
                    _stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    _stack.Push(nested);
                    continue;
                }
                _waitingFor = current;
                if (Ready(current) && current is CustomYieldInstruction)
                    continue;
                return;
            }
            Finished = true;
            PlayerLoop.Finish(this);
        }

        private static bool Ready(object waitingFor)
        {
            switch (waitingFor)
            {
                case null: return true;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case AsyncOperation op: return op.isDone;
                case Coroutine c: return c.Finished;
                // Every other value counts as ready, WaitForEndOfFrame included. So a routine that
                // yields it resumes after Update in the next Frame. In Unity it resumes at the end
                // of the same frame, after rendering.
                default: return true;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) => _predicate = predicate;
        public override bool keepWaiting => !_predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool _isDone;
        public virtual bool isDone { get => _isDone; internal set => _isDone = value; }
        /// <summary>
        /// progress stays at 0 until Complete sets it to 1. In Unity, a scene load reports values
        /// in between.
        /// </summary>
        public float progress { get; internal set; }

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
        }
    }

    /// <summary>[DefaultExecutionOrder]: lower orders get their messages first.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrder : Attribute
    {
        public DefaultExecutionOrder(int order) => this.order = order;
        public int order { get; }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This advances only by each Frame's delta time and ignores any time spent between frames.
        /// In Unity it is the real time since startup.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        // frameCount runs on, as in one run of the engine, so a key pressed before a reset is
        // not down again when the count comes round to its frame.
        internal static void Clear()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }
}
