/*
 * Checks the service locator and the message router in isolation. The first test empties the
 * locator and registers this assembly's singletons, then injects marked static fields and runs the
 * services twice. It shows that Awake runs once per instance and that re-registering keeps the
 * live instance. The second test shows that a publish reaches only the handlers subscribed to that
 * message type.
 */
using System;
using System.Collections.Generic;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Xunit;

public interface ICounterService : IService
{
    int Awakened { get; }
}

[RegisterSingleton(typeof(ICounterService))]
public class CounterService : ICounterService
{
    public int Awakened { get; private set; }
    public void Awake() => Awakened++;
    public void Destroy() { }
    public void Reset() { }
}

public class KernelTests
{
    [StaticInject] private static ICounterService _counter;
    /// <summary>
    /// KernelTests is never registered as a service, so injection must leave this field null.
    /// </summary>
    [StaticInject] private static KernelTests _unregistered = null;

    [Fact]
    public void RegisteredSingletonsAreInjectedIntoStaticsAndAwakenedOnce()
    {
        // The last test's engine goes first: its kernel resets the services it registered (a
        // game's GameSystem drops its subscriptions), then the registry is emptied.
        UnityEngine.PlayerLoop.Reset();
        Locator.Destroy();
        var assemblies = new[] { typeof(KernelTests).Assembly };
        var fields = Locator.FindStaticFields(assemblies);

        Locator.RegisterSingletons(assemblies);
        Locator.InjectStaticFields(fields);
        Locator.ExecuteServices();
        // The second ExecuteServices does not awaken the service again. Awakened stays at 1.
        Locator.ExecuteServices();

        Assert.Same(Locator.Resolve<ICounterService>(), _counter);
        Assert.Null(_unregistered);
        Assert.Equal(1, _counter.Awakened);

        // Registering the interface again keeps the existing instance. Re-injection and execution
        // leave both the count and the identity unchanged.
        Locator.RegisterSingleton<ICounterService, CounterService>();
        Locator.InjectStaticFields(fields);
        Locator.ExecuteServices();
        Assert.Equal(1, _counter.Awakened);
        Assert.Same(Locator.Resolve<ICounterService>(), _counter);
        Locator.Destroy();
    }

    [Fact]
    public void MessagesReachTheHandlersSubscribedWhenTheyArePublished()
    {
        var received = new List<string>();
        IDisposable late = null;
        var first = MessageRouter.Subscribe<string>(m =>
        {
            received.Add("first " + m);
            // A handler added during a publish does not receive that message: it gets "b" but not
            // "a". The int published later reaches no string handler.
            late ??= MessageRouter.Subscribe<string>(n => received.Add("late " + n));
        });

        MessageRouter.Publish("a");
        first.Dispose();
        MessageRouter.Publish("b");
        MessageRouter.Publish(1);
        late.Dispose();

        Assert.Equal(new[] { "first a", "late b" }, received);
    }
}
