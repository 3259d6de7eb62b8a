using System;
using System.Linq;
using System.Reflection;
using Contexts;
using Contexts.Map;
using Contexts.Map.Components;
using Components;
using Kernel.Core;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Lean.Pool;
using Services.Data;
using Spine.Unity;
using UI.Behaviours;
using UI.Components;
using UI.Forms;
using UI.Forms.Contents;
using UnityEngine;
using static SceneKit;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part for the Map scene: what the scene file holds (camera, canvas, MapContext with
/// its MapView and ScrollMap) and the prefabs and art it loads, built here as the engine holds them
/// (every serialized reference set) and handed to the Resources stand-in.
/// </summary>
public static class MapScene
{
    private static GameObject _prefabs;

    /// <summary>The scene asked for after the map, if any.</summary>
    public static string NextScene { get; private set; }

    public static MapContext Context { get; private set; }

    /// <summary>The name of the map's current (deepest) state.</summary>
    public static string State => Fsm.CurrentState.Name;

    private static RootState Fsm => Context.Fsm();

    /// <summary>
    /// After a boot: the player has completed level 1 and seen level 2 open (and done the map's
    /// tutorials, unless the test runs them), then the kernel loads the Map scene and runs it
    /// until its state machine runs.
    /// </summary>
    public static void Load(bool tutorials = false)
    {
        var map = Locator.Resolve<IMapDataProvider>();
        map.CompleteLevel(0, 0);
        map.SetLevelPresented(0, 1);
        if (!tutorials)
            foreach (var id in Locator.Resolve<IDataService>().TutorialData.MapStates.Select(s => s.Id).Append(Tutorials.Map_LostLife))
                Locator.Resolve<ITutorialService>().CompleteTutorial(id);
        NextScene = null;
        RegisterPrefabs();
        SceneManager.RegisterBuilder(Scenes.Map, Build);
        foreach (var scene in new[] { Scenes.Game, Scenes.Lobby, Scenes.Shop, Scenes.Home, Scenes.PlainMap })
            SceneManager.RegisterBuilder(scene, () => NextScene = scene);
        Reload();
    }

    public static void Reload()
    {
        Context = null;
        KernelApplication.LoadScene(Scenes.Map);
        Assert(PlayerLoop.RunUntil(() => Context != null && Fsm != null && Fsm.IsRun, 20));
        Frames(2);
    }

    /// <summary>The component of type T on a live (shown) object, such as an open dialog's content.</summary>
    public static T Content<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

    public static void Frames(int count) => PlayerLoop.RunUntil(() => false, count);

    private static void Build()
    {
        var camera = new GameObject("Main Camera") { tag = Tags.MainCamera.ToString() };
        camera.AddComponent<OrthoCamera>();
        new GameObject("MapUICanvas", typeof(RectTransform));
        Context = Fill(new GameObject("MapContext").AddComponent<MapContext>());
        var level = Prefab<MapLevel>("Map/Common/MapLevel");
        level.GetComponentInChildren<SkeletonAnimation>(true).AnimationName = "open";
        Context.GetComponentInChildren<MapView>().Get<LeanGameObjectPool>("_levelPool").Prefab = level.gameObject;
    }

    private static GameObject Asset(string path) => SceneKit.Asset(_prefabs, path);

    private static T Prefab<T>(string path, params Type[] others) where T : Component => SceneKit.Prefab<T>(_prefabs, path, others);

    private static void RegisterPrefabs()
    {
        _prefabs = new GameObject("Prefabs");
        _prefabs.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(_prefabs);
        Prefab<FormSceneUI>("UI/Forms/MapUI", typeof(UIElementsBehaviour)).GetComponent<UIElementsBehaviour>().With("_name", "MapUI");
        Prefab<FormTutorial>("UI/Forms/Tutorial", typeof(TutorialBehaviour));
        Prefab<FormTopMostHUD>("UI/Forms/TopMostHUD");
        Prefab<FormMapHUD>("UI/Forms/MapHUD");
        Prefab<FormScreenBlocker>("UI/Forms/ScreenBlocker", typeof(ScreenBlocker));
        Prefab<FormDialogSimple>("UI/Forms/DialogSimple");
        Prefab<FormDialogConfirmation>("UI/Forms/DialogConfirmation");
        Prefab<FormContentLevelStart>("UI/Forms/Contents/LevelStart");
        Prefab<FormContentLivesStatus>("UI/Forms/Contents/LivesStatus");
        Prefab<FormContentMapShop>("UI/Forms/Contents/MapShop");
        Prefab<FormContentSettings>("UI/Forms/Contents/Settings");
        Prefab<FormContentGameComplete>("UI/Forms/Contents/GameComplete");
        ShopGold(_prefabs);
        // A closed shop's pass count is an identity: the passes tutorial centres the map on it.
        var shopInfo = Prefab<UIMapShopInfo>("UI/UIElements/UIMapShopInfo");
        var passCount = Child(shopInfo.gameObject, "PassCountText").AddComponent<Identity>();
        passCount.Set("UI_MapShopInfo", "PassCountText");
        shopInfo.With("_identities", new[] { passCount });
        var segments = Locator.Resolve<IDataService>().Segments;
        for (var i = 0; i < segments.Count; i++)
        {
            Prefab<Image>("Map/Paris/ShopIcons/Shop_" + (i + 1));
            var segment = Prefab<SegmentView>("Map/Paris/Segment_" + i);
            segment.With("_parts", new[] { Child(segment.gameObject, "Part").transform });
            segment.With("_levelPivots", segments[i].Levels.Select(l => Child(segment.gameObject, "Pivot").transform).ToArray());
            Fill(Child(segment.gameObject, "Shop").AddComponent<MapShop>()).With("_index", i);
        }
    }

    private static void Assert(bool condition)
    {
        if (!condition)
            throw new InvalidOperationException("The Map scene did not start.");
    }
}
