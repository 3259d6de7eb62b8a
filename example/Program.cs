// The start. The engine loads the Entry scene first; this program plays the engine's part and no
// more: it builds what the Entry scene holds, registers what the Kernel scene holds, runs frames
// and stops when the first game scene is asked for, then prints what happened.
using System;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Linq;
using System.Reflection;
using Contexts;
using Contexts.Entry;
using GameServer;
using DarkTonic.MasterAudio;
using Kernel.Core;
using Kernel.ServiceLocator;
using Newtonsoft.Json.Linq;
using Services.Data;
using Services.IAP;
using TMPro;
using UI.Forms;
using UI.Forms.Contents;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public static class EngineScenes
{
    /// <summary>
    /// A fresh engine with the Entry and Kernel scenes registered and Entry loading. The content
    /// scenes are engine assets: asking for one ends the start, and its name is the result.
    /// </summary>
    public static Func<string> Start()
    {
        PlayerLoop.Reset();
        string firstScene = null;
        SceneManager.RegisterBuilder(Scenes.Entry, BuildEntry);
        SceneManager.RegisterBuilder(Scenes.Kernel, BuildKernel);
        foreach (var scene in new[] { Scenes.Map, Scenes.Game, Scenes.Lobby, Scenes.Home, Scenes.Shop, Scenes.PlainMap })
            SceneManager.RegisterBuilder(scene, () => firstScene ??= scene);
        SceneManager.LoadSceneAsync(Scenes.Entry);
        return () => firstScene;
    }

    /// <summary>
    /// Runs the start in real time until the first scene is asked for; when the Kernel has loaded
    /// and no scene follows within a few frames, the result is null.
    /// </summary>
    public static string Run(int timeoutSeconds = 60)
    {
        var firstScene = Start();
        var clock = Stopwatch.StartNew();
        while (firstScene() == null && !KernelApplication.IsLoaded && clock.Elapsed.TotalSeconds < timeoutSeconds)
        {
            PlayerLoop.Frame();
            Thread.Sleep(1);
        }
        PlayerLoop.RunUntil(() => firstScene() != null, 30);
        return firstScene();
    }

    private static void BuildKernel()
    {
        var kernel = new GameObject(Scenes.Kernel);
        kernel.AddComponent<KernelApplication>();
        kernel.AddComponent<KernelConfiguration>();
        kernel.AddComponent<KernelHandler>();
    }

    private static void BuildEntry()
    {
        var entry = new GameObject("EntryContext").AddComponent<EntryContext>();
        var back = new GameObject("ProgressBack", typeof(RectTransform)).GetComponent<RectTransform>();
        back.sizeDelta = new Vector2(400, 20);
        Serialize(entry, "_videoLogo", new GameObject("VideoLogo").AddComponent<VideoPlayer>());
        Serialize(entry, "_loadingContainer", new GameObject("Loading", typeof(RectTransform)).GetComponent<RectTransform>());
        Serialize(entry, "_versionText", new GameObject("Version").AddComponent<TMP_Text>());
        Serialize(entry, "_progressBack", back);
        Serialize(entry, "_progressScale", new GameObject("ProgressScale", typeof(RectTransform)).GetComponent<RectTransform>());
        // The prefabs the scene loads for a disabled version, hidden as assets are: the update
        // dialog, its parts as children, and its content.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var dialog = Prefab<FormDialogSimple>(prefabs, "UI/Forms/DialogSimple");
        foreach (var field in typeof(FormDialogSimple).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.IsDefined(typeof(SerializeField))))
        {
            var part = new GameObject(field.Name, typeof(RectTransform));
            part.transform.SetParent(dialog.transform, false);
            field.SetValue(dialog, field.FieldType == typeof(RectTransform) ? part.transform : part.AddComponent(field.FieldType));
        }
        Prefab<FormContentGameUpdate>(prefabs, "UI/Forms/Contents/GameUpdate");
    }

    private static T Prefab<T>(GameObject prefabs, string path) where T : Component
    {
        var prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1), typeof(RectTransform));
        prefab.transform.SetParent(prefabs.transform, false);
        Resources.Register(path, prefab);
        return prefab.AddComponent<T>();
    }

    private static void Serialize(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}

public static class Program
{
    public static int Main(string[] args)
    {
        // The game server setting points at this machine unless the caller names another.
        if (Environment.GetEnvironmentVariable("GAME_SERVER_IP") == null)
            Environment.SetEnvironmentVariable("GAME_SERVER_IP", "127.0.0.1");
        LocalGameServer server = null;
        if (args.Contains("--server"))
        {
            // The game server stand-in on this machine, holding the build's world config as the next version.
            server = new LocalGameServer();
            var world = JObject.Parse(Resources.Load<TextAsset>("Data/World").text);
            world["ConfigVersion"] = (int)world["ConfigVersion"] + 1;
            server.SetConfig((int)world["ConfigVersion"], world.ToString());
            Environment.SetEnvironmentVariable("GAME_SERVER_IP", "127.0.0.1");
            Environment.SetEnvironmentVariable("GAME_SERVER_PORT", server.Port.ToString());
            Console.WriteLine($"Game server stand-in on 127.0.0.1:{server.Port}, world config {world["ConfigVersion"]}");
        }
        Console.WriteLine("Data folder: " + Application.persistentDataPath);
        var cachedConfigPath = Path.Combine(Application.persistentDataPath, "Configs", "World.cfg");
        byte[] CachedConfig() => File.Exists(cachedConfigPath) ? File.ReadAllBytes(cachedConfigPath) : null;
        var cachedBefore = CachedConfig();
        var firstScene = EngineScenes.Run();

        var data = Locator.Resolve<IDataService>();
        var saves = Locator.Resolve<IPlayerSaves>();
        var common = Locator.Resolve<ICommonDataProvider>();
        var settings = Locator.Resolve<ISettingsDataProvider>();
        var iap = Locator.Resolve<IIAPService>();

        Console.WriteLine();
        Console.WriteLine("Services registered: " + string.Join(", ", new object[] { data, saves, common, settings, iap,
            Locator.Resolve<IMapDataProvider>(), Locator.Resolve<Services.GameCore.IGameInstance>() }.Select(s => s?.GetType().Name ?? "none")));
        // World.cfg is written again only for a server copy; otherwise the newer of file and build is used.
        var source = CachedConfig() is byte[] cached && !cached.AsSpan().SequenceEqual(cachedBefore) ? "the server's newer copy"
            : data.ConfigVersion > (int)JObject.Parse(Resources.Load<TextAsset>("Data/World").text)["ConfigVersion"] ? "the cached file" : "the build";
        Console.WriteLine($"World config {data.ConfigVersion} loaded from {source}: {data.Segments?.Count ?? 0} segments, {data.Segments?.Sum(s => s.Levels.Count) ?? 0} levels");
        Console.WriteLine("Save files: " + string.Join(", ", Directory.Exists(saves.SavesFolderPath) ? Directory.GetFiles(saves.SavesFolderPath) : new string[0]));
        Console.WriteLine($"Gold: {common.Gold}, lives: {common.Lives}");
        Console.WriteLine("IAP products initialised: " + string.Join(", ", data.IAPsData.IAPs.Where(i => iap.GetProduct(i.Id) != null).Select(i => i.Id)));
        Console.WriteLine("Notifications scheduled: " + string.Join(", ", Assets.SimpleAndroidNotifications.NotificationManager.Scheduled.Select(n => $"'{n.Title}' in {n.Delay.TotalHours} h")));
        Console.WriteLine($"Music: {(settings.IsMusicEnabled ? "on" : "off")} (playlists muted: {MasterAudio.PlaylistsMuted}), sounds: {(settings.IsSoundsEnabled ? "on" : "off")} (mixer muted: {MasterAudio.MixerMuted})");
        Console.WriteLine("First scene asked for: " + (firstScene ?? "none (the version is disabled)"));
        if (UnityEngine.Object.FindObjectOfType<FormContentGameUpdate>() != null)
            Console.WriteLine("Open: the update dialog (GameUpdate)");
        PlayerLoop.Quit();
        server?.Dispose();
        return 0;
    }
}
