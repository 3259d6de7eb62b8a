using System;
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
using static SceneKit;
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
    private static GameObject _prefabs;
    private static LocalSceneContext _context;

    /// <summary>The scene asked for after this one, if any.</summary>
    public static string NextScene { get; private set; }

    /// <summary>The name of the scene's current (deepest) state.</summary>
    public static string State => Fsm.CurrentState.Name;

    private static RootState Fsm => _context.Fsm();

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
            Fill(Entity(scene, id).AddComponent<SkinItemView>(), _prefabs);
        foreach (var view in itemIds.Concat(Locator.Resolve<ISkinsService>().GetItems().SelectMany(i => Locator.Resolve<ISkinsService>().GetSkins(i))))
            Asset("Lobby/Paris/Scene/" + view);
        SettingsAndShopGold();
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
            Fill(Entity(scene, id).AddComponent<ShopEntity>(), _prefabs);
            Asset("Shop/Paris/Segment_0/Scene/" + id);
        }
        Load(Scenes.Shop, () => new GameObject("ShopContext").AddComponent<ShopContext>());
    }

    public static void Home()
    {
        Forms();
        Prefab<FormHomeUI>("UI/Forms/HomeUI");
        Prefab<FormContentLevelStart>("UI/Forms/Contents/LevelStart");
        Prefab<FormContentLivesStatus>("UI/Forms/Contents/LivesStatus");
        SettingsAndShopGold();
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

    /// <summary>The dialogs that the Lobby and Home open from the top HUD.</summary>
    private static void SettingsAndShopGold()
    {
        Prefab<FormContentSettings>("UI/Forms/Contents/Settings");
        ShopGold(_prefabs);
    }

    private static void SceneUI(string name) =>
        Prefab<FormSceneUI>("UI/Forms/" + name, typeof(UIElementsBehaviour)).GetComponent<UIElementsBehaviour>().With("_name", name);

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

    private static GameObject Asset(string path) => SceneKit.Asset(_prefabs, path);

    private static T Prefab<T>(string path, params Type[] others) where T : Component => SceneKit.Prefab<T>(_prefabs, path, others);

    /// <summary>A child of the scene prefab that the scene registers as an "Entity" identity.</summary>
    private static GameObject Entity(GameObject scene, string id)
    {
        var go = Child(scene, id);
        go.AddComponent<Identity>().Set("Entity", id);
        return go;
    }

}
