using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Components;
using Contexts;
using Contexts.Home;
using Contexts.Lobby;
using Contexts.Lobby.Components;
using Contexts.PlainMap;
using Contexts.Shop;
using Contexts.Shop.Components;
using Kernel.Core;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Scripts.UI.Components;
using Services.Data;
using UI.Behaviours;
using UI.Components;
using UI.Forms;
using UI.Forms.Contents;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part for the Lobby, Shop, Home and PlainMap scenes of Paris: what each scene file
/// holds (its context) and the prefabs and art it loads, built here as the engine holds them
/// (serialized references set) and handed to the Resources stand-in; then the kernel loads the
/// scene as the game does and it runs until its state machine runs.
/// </summary>
public static class MetaScenes
{
    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    private static GameObject _prefabs;
    private static LocalSceneContext _context;

    /// <summary>The scene asked for after this one, if any.</summary>
    public static string NextScene { get; private set; }

    /// <summary>The name of the scene's current (deepest) state.</summary>
    public static string State => Fsm.CurrentState.Name;

    private static RootState Fsm => (RootState)typeof(LocalSceneContext).GetProperty("FSM", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_context);

    /// <summary>Lobby/Paris/Scene holds one item view per id; each id has a view prefab, each skin too.</summary>
    public static void Lobby(params string[] itemIds)
    {
        Forms();
        SceneUI("LobbyUI");
        Prefab<FormLobbyHUD>("UI/Forms/LobbyHUD");
        Prefab<FormSelectSkin>("UI/Forms/SelectSkin");
        Prefab<UIUnlockLevel>("UI/UIElements/UIUnlockLevel");
        Prefab<ParticleSystem>("Fx/ChangeSkin");
        var scene = Asset("Lobby/Paris/Scene");
        foreach (var id in itemIds)
            Fill(Entity(scene, id).AddComponent<SkinItemView>());
        foreach (var view in itemIds.Concat(Locator.Resolve<ISkinsService>().GetItems().SelectMany(i => Locator.Resolve<ISkinsService>().GetSkins(i))))
            Asset("Lobby/Paris/Scene/" + view);
        Load(Scenes.Lobby, () => new GameObject("LobbyContext").AddComponent<LobbyContext>());
    }

    /// <summary>Shop/Paris/Segment_0/Scene holds one shop item per entity id.</summary>
    public static void Shop(params string[] entityIds)
    {
        Forms();
        SceneUI("GameUI");
        Prefab<FormContentUpgradeShopItem>("UI/Forms/Contents/UpgradeShopItem");
        Prefab<UIShopItemInfo>("UI/UIElements/UIShopItemInfo");
        Asset("Shop/ShopItem_Locked");
        var scene = Asset("Shop/Paris/Segment_0/Scene");
        foreach (var id in entityIds)
        {
            Fill(Entity(scene, id).AddComponent<ShopEntity>());
            Asset("Shop/Paris/Segment_0/Scene/" + id);
        }
        Load(Scenes.Shop, () => new GameObject("ShopContext").AddComponent<ShopContext>());
    }

    public static void Home()
    {
        Forms();
        Prefab<FormHomeUI>("UI/Forms/HomeUI");
        Prefab<FormContentLevelStart>("UI/Forms/Contents/LevelStart");
        Load(Scenes.Home, () => new GameObject("HomeContext").AddComponent<HomeContext>());
    }

    public static void PlainMap()
    {
        Forms();
        Prefab<FormPlainMapUI>("UI/Forms/PlainMapUI");
        Load(Scenes.PlainMap, () => new GameObject("PlainMapContext").AddComponent<PlainMapContext>());
    }

    /// <summary>The component of type T on a live (shown) object, such as an open form.</summary>
    public static T Content<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

    public static void Frames(int count) => PlayerLoop.RunUntil(() => false, count);

    /// <summary>Forms and art that every one of these scenes may load.</summary>
    private static void Forms()
    {
        _prefabs = new GameObject("Prefabs");
        _prefabs.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(_prefabs);
        Prefab<FormTopMostHUD>("UI/Forms/TopMostHUD");
        Prefab<FormTutorial>("UI/Forms/Tutorial", typeof(TutorialBehaviour));
        Prefab<FormScreenBlocker>("UI/Forms/ScreenBlocker", typeof(ScreenBlocker));
        Prefab<FormDialogSimple>("UI/Forms/DialogSimple");
        Prefab<FormDialogConfirmation>("UI/Forms/DialogConfirmation");
        for (var i = 0; i < Locator.Resolve<IDataService>().Segments.Count; i++)
            Prefab<Image>($"PlainMap/Paris/Segment_{i}/SegmentIcon");
    }

    private static void SceneUI(string name) =>
        Prefab<FormSceneUI>("UI/Forms/" + name, typeof(UIElementsBehaviour)).GetComponent<UIElementsBehaviour>().Set("_name", name);

    private static void Load(string scene, Func<LocalSceneContext> build)
    {
        NextScene = null;
        _context = null;
        foreach (var name in new[] { Scenes.Map, Scenes.Game, Scenes.Lobby, Scenes.Shop, Scenes.Home, Scenes.PlainMap })
            SceneManager.RegisterBuilder(name, name == scene ? () => _context = build() : () => NextScene = name);
        KernelApplication.LoadScene(scene);
        if (!PlayerLoop.RunUntil(() => _context != null && Fsm != null && Fsm.IsRun, 20))
            throw new InvalidOperationException($"The {scene} scene did not start.");
        Frames(2);
    }

    /// <summary>A child of the scene prefab that the scene registers as an "Entity" identity.</summary>
    private static GameObject Entity(GameObject scene, string id)
    {
        var go = Child(scene, id);
        go.AddComponent<Identity>().Set("Entity", id);
        return go;
    }

    private static GameObject Asset(string path)
    {
        var go = Child(_prefabs, path.Substring(path.LastIndexOf('/') + 1));
        Resources.Register(path, go);
        return go;
    }

    /// <summary>A prefab: a hidden object with the other components, then T, registered at the path.</summary>
    private static T Prefab<T>(string path, params Type[] others) where T : Component
    {
        var go = Asset(path);
        foreach (var type in others)
            go.AddComponent(type);
        var main = go.AddComponent<T>();
        foreach (var component in go.GetComponents<MonoBehaviour>())
            Fill(component);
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
    /// transform), else a new child object holding one (filled the same way), or for a field named
    /// as a prefab a new hidden prefab holding one; lists and arrays start empty.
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
                        var child = Child(field.Name.EndsWith("Prefab") ? _prefabs : component.gameObject, field.Name);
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
}
