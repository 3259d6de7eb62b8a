using System;
using System.IO;
using System.Runtime.CompilerServices;
using Kernel.ServiceLocator;
using Services.Data;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The engine's static state is shared: tests run one at a time, each on a fresh data folder.</summary>
public static class TestEngine
{
    /// <summary>No test reaches the server address in the code: a closed port on this machine stands in.</summary>
    [ModuleInitializer]
    internal static void PointServerAtThisMachine()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_IP", "127.0.0.1");
        Environment.SetEnvironmentVariable("GAME_SERVER_PORT", "9");
    }

    public static string FreshDataFolder()
    {
        var folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = folder;
        return folder;
    }

    /// <summary>Starts the program on a fresh data folder for a player who has won segment 0's levels up to lastLevel.</summary>
    public static void BootWithLevelsWon(int lastLevel)
    {
        FreshDataFolder();
        Boot();
        for (var level = 0; level <= lastLevel; level++)
        {
            Locator.Resolve<IMapDataProvider>().CompleteLevel(0, level);
            Locator.Resolve<IEntitiesDataProvider>().UnlockLevelEntities(0, level);
        }
    }

    /// <summary>What the action writes to the log (the stand-ins log to the console).</summary>
    public static string Log(Action action)
    {
        var (log, console) = (new StringWriter(), Console.Out);
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    /// <summary>Starts the program on the current data folder; the name of the first scene asked for, or null.</summary>
    public static string Boot() => EngineScenes.Run();
}
