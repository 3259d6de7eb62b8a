/*
 * Checks how the game's boot works with a local game server: cloud saves making a round trip, a
 * newer world config being taken and cached, answers signed with another key being ignored, and
 * the server disabling the running version. The constructor points the game at the server through
 * the GAME_SERVER_PORT environment variable, and Dispose restores the old value, logs out of FB
 * and stops the server. TestEngine.FreshDataFolder and TestEngine.Boot start the game over, and
 * Wait runs frames until a network answer lands.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Facebook.Unity;
using GameServer;
using Kernel.ServiceLocator;
using Newtonsoft.Json.Linq;
using Services.Data;
using Services.GameCore;
using Services.Social;
using Types;
using UnityEngine;
using Xunit;

/// <summary>Each test runs against a fresh game server stand-in on 127.0.0.1 and a free port.</summary>
public class CloudTests : IDisposable
{
    private readonly LocalGameServer _server = new LocalGameServer();
    /// <summary>
    /// The variable's value before the test, put back by Dispose so the next test sees the
    /// environment as it was.
    /// </summary>
    private readonly string _port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");

    public CloudTests() => Environment.SetEnvironmentVariable("GAME_SERVER_PORT", _server.Port.ToString());

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_PORT", _port);
        // Logs out so the next test starts signed out.
        FB.LogOut();
        _server.Dispose();
    }

    /// <summary>Runs frames in real time until done, at most 10 s.</summary>
    private static bool Wait(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        // Stops at whichever comes first: done, 10000 frames or 10 s of real time. The 1 ms sleep
        // lets real time pass between frames.
        for (int i = 0; i < 10000 && !done() && clock.Elapsed.TotalSeconds < 10; i++)
        {
            PlayerLoop.Frame();
            Thread.Sleep(1);
        }
        // Checked once more so that a condition met on the last frame still counts.
        return done();
    }

    /// <summary>The build's world config as the next version, with another order wait time.</summary>
    private void HoldNewerConfig()
    {
        // The world data the build ships, with ConfigVersion raised to 2 and OrderWaitTime set to
        // 99, so a test can tell the server's config from the built-in one by that value.
        var world = JObject.Parse(Resources.Load<TextAsset>("Data/World").text);
        world["ConfigVersion"] = 2;
        world["Common"]["OrderWaitTime"] = 99;
        _server.SetConfig(2, world.ToString());
    }

    [Fact]
    public void SavesMakeTheRoundTripThroughTheCloud()
    {
        TestEngine.FreshDataFolder();
        TestEngine.Boot();
        var social = Locator.Resolve<ISocialService>();
        var network = Locator.Resolve<INetworkService>();
        FB.NextLoginSucceeds = true;
        social.Login();
        network.Auth(social.UserToken);
        // Auth's answer comes back over frames, so the test runs them until IsLoggedIn holds.
        Assert.True(Wait(() => network.IsLoggedIn));
        Locator.Resolve<IMapDataProvider>().CompleteLevel(0, 0);
        Locator.Resolve<ICommonDataProvider>().GoldAccrual(7, GoldAccrualType.Reward);
        var gold = Locator.Resolve<ICommonDataProvider>().Gold;
        // Saved after completing level 0, 0 and earning 7 gold, so the cloud copy differs from a
        // fresh start.
        Locator.Resolve<IPlayerSaves>().SaveToCloud();

        // A fresh saves folder; the player is still signed in, so the start itself authenticates.
        TestEngine.FreshDataFolder();
        // With fresh saves the boot starts in the Game scene. After the cloud data is applied, the
        // next boot starts in the Map scene.
        Assert.Equal(Scenes.Game, TestEngine.Boot());
        network = Locator.Resolve<INetworkService>();
        var saves = Locator.Resolve<IPlayerSaves>();
        bool? loaded = null;
        Assert.True(Wait(() => network.IsLoggedIn));
        saves.LoadFromCloud(ok => loaded = ok);
        Assert.True(Wait(() => loaded != null));
        Assert.True(loaded);
        saves.ApplyLoadedFromCloud();

        // Written to the new folder: the next start reads them.
        Assert.Equal(Scenes.Map, TestEngine.Boot());
        // The gold matches the amount saved before the folder was wiped, so it came from the cloud
        // copy.
        Assert.Equal(gold, Locator.Resolve<ICommonDataProvider>().Gold);
    }

    [Fact]
    public void NewerServerConfigIsTakenAndCached()
    {
        HoldNewerConfig();
        TestEngine.FreshDataFolder();
        TestEngine.Boot();
        // The first boot fetched version 2 from the server and uses its OrderWaitTime.
        Assert.Equal(99, Locator.Resolve<IDataService>().WorldCommonData.OrderWaitTime);

        // Port 9 points the next boot away from the test server. The folder is not wiped, so the
        // boot can only read the config the first boot cached there.
        Environment.SetEnvironmentVariable("GAME_SERVER_PORT", "9");
        TestEngine.Boot();
        var data = Locator.Resolve<IDataService>();
        Assert.Equal(2, data.ConfigVersion);
        Assert.Equal(99, data.WorldCommonData.OrderWaitTime);
    }

    [Fact]
    public void AnswerWithAWrongSignatureIsIgnored()
    {
        HoldNewerConfig();
        // The server signs with a key the game does not expect. The game keeps its built-in
        // version 1, leaves WorldConfigEnabled null and writes no Configs/World.cfg.
        _server.AnswerKey = "NOT_THE_SERVER_KEY";
        var folder = TestEngine.FreshDataFolder();
        TestEngine.Boot();

        var data = Locator.Resolve<IDataService>();
        Assert.Null(data.WorldConfigEnabled);
        Assert.Equal(1, data.ConfigVersion);
        Assert.NotEqual(99, data.WorldCommonData.OrderWaitTime);
        Assert.False(File.Exists(Path.Combine(folder, "Configs", "World.cfg")));
    }

    [Fact]
    public void ServerDisablesThisVersion()
    {
        // With the running version on the server's disabled list, Boot starts no scene, and both
        // the data service and the game instance report the version as not enabled.
        _server.DisabledVersions.Add(Application.version);
        TestEngine.FreshDataFolder();

        Assert.Null(TestEngine.Boot());
        Assert.False(Locator.Resolve<IDataService>().WorldConfigEnabled);
        Assert.False(Locator.Resolve<IGameInstance>().VersionEnabled);
    }
}
