using System;
using System.Collections;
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
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part for the Map scene: what the scene file holds (camera, canvas, MapContext with
/// its MapView and ScrollMap) and the prefabs and art it loads, built here as the engine holds them
/// (every serialized reference set) and handed to the Resources stand-in.
/// </summary>
public static class MapScene
{
    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    private static GameObject _prefabs;

    /// <summary>The scene asked for after the map, if any.</summary>
    public static string NextScene { get; private set; }

    public static MapContext Context { get; private set; }

    /// <summary>The name of the map's current (deepest) state.</summary>
    public static string State => Fsm.CurrentState.Name;

    private static RootState Fsm => (RootState)typeof(LocalSceneContext).GetProperty("FSM", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Context);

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
        Get<MapView, LeanGameObjectPool>(Context.GetComponentInChildren<MapView>(), "_levelPool").Prefab = level.gameObject;
    }

    private static void RegisterPrefabs()
    {
        _prefabs = new GameObject("Prefabs");
        _prefabs.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(_prefabs);
        Prefab<FormSceneUI>("UI/Forms/MapUI", typeof(UIElementsBehaviour)).GetComponent<UIElementsBehaviour>().Set("_name", "MapUI");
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
        var gold = Prefab<FormContentShopGold>("UI/Forms/Contents/ShopGold");
        gold.Items.Add(Fill(Child(gold.gameObject, "gold_100").AddComponent<UIShopItem>()).Set("_id", "gold_100").Set("_isIAP", true));
        Prefab<UIMapShopInfo>("UI/UIElements/UIMapShopInfo");
        var segments = Locator.Resolve<IDataService>().Segments;
        for (var i = 0; i < segments.Count; i++)
        {
            Prefab<Image>("Map/Paris/ShopIcons/Shop_" + (i + 1));
            var segment = Prefab<SegmentView>("Map/Paris/Segment_" + i);
            segment.Set("_parts", new[] { Child(segment.gameObject, "Part").transform });
            segment.Set("_levelPivots", segments[i].Levels.Select(l => Child(segment.gameObject, "Pivot").transform).ToArray());
            Fill(Child(segment.gameObject, "Shop").AddComponent<MapShop>()).Set("_index", i);
        }
    }

    /// <summary>A prefab: a hidden object with the other components, then T, registered at the path.</summary>
    private static T Prefab<T>(string path, params Type[] others) where T : Component
    {
        var go = Child(_prefabs, path.Substring(path.LastIndexOf('/') + 1));
        foreach (var type in others)
            go.AddComponent(type);
        var main = go.AddComponent<T>();
        foreach (var component in go.GetComponents<MonoBehaviour>())
            Fill(component);
        Resources.Register(path, go);
        return main;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// Sets every empty serialized reference: a component of that type on the same object (not a
    /// transform), else a new child object holding one (filled the same way); lists and arrays
    /// start empty.
    /// </summary>
    private static T Fill<T>(T component, int depth = 0) where T : Component
    {
        for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
        {
            foreach (var field in type.GetFields(Fields).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
            {
                var fieldType = field.FieldType;
                if (field.GetValue(component) != null || depth > 3)
                    continue;
                if (fieldType.IsArray)
                    field.SetValue(component, Array.CreateInstance(fieldType.GetElementType(), 0));
                else if (typeof(IList).IsAssignableFrom(fieldType))
                    field.SetValue(component, Activator.CreateInstance(fieldType));
                else if (fieldType == typeof(GameObject))
                    field.SetValue(component, Child(component.gameObject, field.Name));
                else if (typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract)
                {
                    var existing = typeof(Transform).IsAssignableFrom(fieldType) ? null : component.GetComponent(fieldType);
                    if (existing == null)
                    {
                        var child = Child(component.gameObject, field.Name);
                        existing = typeof(Transform).IsAssignableFrom(fieldType) ? child.transform : child.AddComponent(fieldType);
                        if (existing is MonoBehaviour behaviour)
                            Fill(behaviour, depth + 1);
                    }
                    field.SetValue(component, existing);
                }
            }
        }
        return component;
    }

    private static T Set<T>(this T target, string field, object value) where T : Component
    {
        var type = target.GetType();
        while (type.GetField(field, Fields) == null)
            type = type.BaseType;
        type.GetField(field, Fields).SetValue(target, value);
        return target;
    }

    private static TValue Get<T, TValue>(T target, string field) => (TValue)typeof(T).GetField(field, Fields).GetValue(target);

    private static void Assert(bool condition)
    {
        if (!condition)
            throw new InvalidOperationException("The Map scene did not start.");
    }
}
