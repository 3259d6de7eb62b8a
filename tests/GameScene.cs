using System;
using System.Linq;
using System.Reflection;
using Components;
using Contexts;
using Contexts.Game;
using Contexts.Game.Components;
using Contexts.Game.Components.Pawn;
using Managers;
using Data;
using Kernel.Core;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Newtonsoft.Json;
using Services.Data;
using Types;
using UI.Behaviours;
using UI.Components;
using UI.Forms;
using UI.Forms.Contents;
using UnityEngine;
using static SceneKit;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// The engine's part for the Game scene of Paris segment 0: what the scene file holds (camera and
/// GameContext) and the prefabs it loads (forms, UI elements, the segment's scene with its
/// waypoints and stations, the stations' and products' views, the customer and its figure), built
/// as the engine holds them and handed to the Resources stand-in; the kernel loads the scene as
/// the game does. A station works only when the segment's data declares it (Segment).
/// </summary>
public static class GameScene
{
    private static GameObject _prefabs;

    /// <summary>The other scene asked for, if any.</summary>
    public static string NextScene { get; private set; }

    public static GameContext Context { get; private set; }

    /// <summary>The name of the game's current (deepest) state.</summary>
    public static string State => Fsm.CurrentState.Name;

    private static RootState Fsm => Context.Fsm();

    /// <summary>Level 1 of segment 0 becomes the level the test made (its JSON, as the world data holds it).</summary>
    public static void Level(string json) => Locator.Resolve<IDataService>().Segments[0].Levels[0] = JsonConvert.DeserializeObject<LevelData>(json);

    /// <summary>The live UI elements of exactly type T (not of its subtypes).</summary>
    public static T[] Elements<T>() where T : UIBehaviourElement => UnityEngine.Object.FindObjectsOfType<T>().Where(e => e.GetType() == typeof(T)).ToArray();

    /// <summary>Adds the entities, orders and product components of the JSON to segment 0's data.</summary>
    public static void Segment(string json) => JsonConvert.PopulateObject(json, Locator.Resolve<IDataService>().Segments[0]);

    /// <summary>The station with the identity id (and index); the player taps it with Tap, DoubleTap or Click.</summary>
    public static T Station<T>(string id, int index = 0) where T : Component => IdentityManager.GetIdentity("Entity", id, index).GetComponent<T>();

    public static void Tap(this SceneEntity entity) => entity.OnPointerDown(new PointerEventData(null));

    /// <summary>Two presses at once.</summary>
    public static void DoubleTap(this SceneEntity entity)
    {
        entity.Tap();
        entity.Tap();
    }

    public static void Click(this SceneEntity entity) => entity.OnPointerClick(new PointerEventData(null));

    /// <summary>A press on a selector's icon of the product (null: a press beside the icons).</summary>
    public static void Pick(this UISelector selector, string productId)
    {
        var icon = productId == null ? selector.gameObject : selector.GetComponentsInChildren<Transform>().First(t => t.name.StartsWith(productId + "(")).gameObject;
        selector.OnPointerDown(new PointerEventData(null) { pointerCurrentRaycast = new RaycastResult { gameObject = icon } });
    }

    /// <summary>
    /// After a boot: the player has done the game's tutorials (unless the test runs them, or only
    /// the shared one), then the kernel loads the Game scene and it runs until play starts.
    /// </summary>
    public static void Load(bool tutorials = false, bool commonTutorial = false)
    {
        var data = Locator.Resolve<IDataService>();
        if (!tutorials)
            foreach (var id in data.TutorialData.GameStates.Concat(data.TutorialCommonData.GameStates.Where(s => !commonTutorial)).Select(s => s.Id))
                Locator.Resolve<ITutorialService>().CompleteTutorial(id);
        NextScene = null;
        Context = null;
        RegisterPrefabs();
        SceneManager.RegisterBuilder(Scenes.Game, Build);
        SceneManager.RegisterBuilder(Scenes.Map, () => NextScene = Scenes.Map);
        KernelApplication.LoadScene(Scenes.Game);
        WaitForPlay();
    }

    public static void WaitForPlay()
    {
        if (!PlayerLoop.RunUntil(() => Context != null && Fsm != null && Fsm.IsRun && State == "Main", 100))
            throw new InvalidOperationException("The Game scene did not start.");
    }

    /// <summary>Runs frames of 0.1 s until the condition holds; false when the seconds ran out first.</summary>
    public static bool RunUntil(Func<bool> condition, float seconds = 30) => PlayerLoop.RunUntil(condition, (int)(seconds * 10), 0.1f);

    public static void Run(float seconds) => RunUntil(() => false, seconds);

    /// <summary>The component of type T on a live (shown) object, such as an open dialog's content.</summary>
    public static T Content<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

    private static void Build()
    {
        new GameObject("Main Camera") { tag = Tags.MainCamera.ToString() }.AddComponent<OrthoCamera>();
        Context = new GameObject("GameContext").AddComponent<GameContext>();
    }

    private static GameObject Asset(string path) => SceneKit.Asset(_prefabs, path);

    private static T Prefab<T>(string path, params Type[] others) where T : Component => SceneKit.Prefab<T>(_prefabs, path, others);

    private static void RegisterPrefabs()
    {
        _prefabs = new GameObject("Prefabs");
        _prefabs.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(_prefabs);
        foreach (var name in new[] { "GameUI", "GameTopUI" })
            Prefab<FormSceneUI>("UI/Forms/" + name, typeof(UIElementsBehaviour)).GetComponent<UIElementsBehaviour>().With("_name", name);
        Prefab<FormTutorial>("UI/Forms/Tutorial", typeof(TutorialBehaviour));
        Prefab<FormScreenBlocker>("UI/Forms/ScreenBlocker", typeof(ScreenBlocker));
        Prefab<FormTopMostHUD>("UI/Forms/TopMostHUD");
        // The condition-failed hint points at the HUD's condition icon.
        var hud = Prefab<FormGameHUD>("UI/Forms/GameHUD");
        Named(hud.Get<UILevelTargetIcon>("_conditionIcon").gameObject.AddComponent<Identity>(), "UI_GameHUD", "ConditionIcon");
        // The stars fly to the HUD's target icon.
        Named(hud.Get<UILevelTargetIcon>("_targetIcon").gameObject.AddComponent<Identity>(), "UI_GameHUD", "TargetIcon");
        Prefab<FormGameNewItems>("UI/Forms/GameNewItems");
        Prefab<FormGamePause>("UI/Forms/GamePause");
        Prefab<FormDialogSimple>("UI/Forms/DialogSimple");
        Prefab<FormDialogConfirmation>("UI/Forms/DialogConfirmation");
        Prefab<FormContentGameOverWin>("UI/Forms/Contents/GameOverWin");
        Prefab<FormContentGameOverLose>("UI/Forms/Contents/GameOverLose");
        Prefab<FormContentLivesStatus>("UI/Forms/Contents/LivesStatus");
        Prefab<FormContentSettings>("UI/Forms/Contents/Settings");
        ShopGold(_prefabs);
        Prefab<UIBonus>("UI/UIElements/UIBonus");
        var feedback = Prefab<UIFeedback>("UI/UIElements/UIFeedback");
        foreach (var like in new[] { "_likePrefab", "_starPrefab" })
            feedback.Get<RectTransform>(like).gameObject.AddComponent<CanvasGroup>();
        // A wish icon of the bubble is an identity, named after its order.
        Prefab<UIBubble>("UI/UIElements/UIBubble").Get<RectTransform>("_itemContainer").gameObject.AddComponent<Identity>();

        var scene = Asset("Game/Paris/Segment_0/Scene");
        var path = Named(Child(scene, "Path").AddComponent<Identity>(), "Navigation", "Path").gameObject;
        foreach (var (id, x) in new[] { ("SceneStart", -6f), ("ScenePoint", 0f), ("ScenePoint", 1f), ("ScenePoint", 2f), ("ScenePoint", 3f), ("ScenePoint", 4f), ("ScenePointCenter", 1f), ("SceneGoal", 6f) })
            Child(path, id).AddComponent<Waypoint>().With("_id", id).transform.localPosition = new Vector3(x, 0, 0);
        Named(Child(scene, "Characters").AddComponent<Identity>(), "Layer", "Characters");
        Stations(scene);

        var character = Prefab<Character>("Game/Characters/Character", typeof(Identity), typeof(CharacterNavigation));
        Named(character.GetComponent<Identity>(), "Character", "Character").With("_manualRegister", true);
        Prefab<PawnView>("Game/Characters/Figures/Pawn");
    }

    /// <summary>
    /// The segment's stations as its scene prefab holds them, each with its view prefab; the
    /// products' views on holders and in selectors; the UI elements and icons the stations use.
    /// The scene also holds stations of kinds that the segment's data does not use (a shoe box
    /// that fills every mannequin, a shelf and its refill, a selector maker, a component holder, a
    /// later stand): the rule tests declare them (ProductionTests).
    /// </summary>
    private static void Stations(GameObject scene)
    {
        foreach (var storage in new[] { "DressStorage_1", "JeansStorage_1", "DressStorage" })
            Place<UsableEntity>(scene, storage, 0, ("_targetId", "Steamer"));
        // The steamer's pivot is an identity: the broken-steamer hint points at it.
        Named(Place<ReworkEntity>(scene, "Steamer", 1, ("_targetId", "DressDummy")).Pivot.gameObject.AddComponent<Identity>(), "Pivot", "Steamer");
        foreach (var part in new[] { "DressTop_2_1", "DressStyle_1", "DressAccessory_1_2" })
            Place<UsableEntity>(scene, part, 0, ("_targetId", "DressDummy"), ("_pingTargetsOnFailed", true));
        Place<UsableEntity>(scene, "ShoesBox_1", 0, ("_targetId", "ShoesDummy"));
        Place<DummyEntity>(scene, "ShoesDummy", 1);
        foreach (var bracelet in new[] { "BraceletAccessory_1", "BraceletBox_1" })
            Place<UsableEntity>(scene, bracelet, 0, ("_targetId", "BraceletDummy"));
        Place<DummyEntity>(scene, "BraceletDummy", 1);
        foreach (var index in new[] { 1, 2 })
        {
            Place<DummyEntity>(scene, "DressDummy", index);
            Place<ShareFactoryEntity>(scene, "DressMaker", index, ("_holderGroup", "Entity"), ("_holderId", "DressHolder"));
            Place<HolderEntity>(scene, "DressHolder", index);
        }
        Place<SelectFactoryEntity>(scene, "EarringsMaker", 0, ("_holderGroup", "Entity"), ("_holderId", "EarringsDummy"));
        Place<HolderEntity>(scene, "EarringsDummy", 1);
        Place<DraftFactoryEntity>(scene, "BagMaker", 0, ("_draftId", "BagDraft"), ("_holderGroup", "Entity"), ("_holderId", "BagDummy"));
        Place<HolderEntity>(scene, "BagDummy", 1);
        Place<ComponentEntity>(scene, "Cloth_1");
        Place<InteractableEntity>(scene, "Makeup_1", 0, ("_characterInteractState", CharacterInteractState.Makeup));
        Named(Child(scene, "Trash").AddComponent<Identity>(), "Entity", "Trash");

        Place<UsableEntity>(scene, "ShoesBox", 0, ("_targetId", "DressDummy"), ("_fillAllTargets", true));
        Place<UsableEntity>(scene, "HatStand", 0, ("_targetId", "DressDummy"));
        Place<ConsumeFactoryEntity>(scene, "PerfumeShelf");
        Place<RefillEntity>(scene, "RefillItems");
        Place<SelectFactoryEntity>(scene, "ShoesMaker", 0, ("_holderGroup", "Entity"), ("_holderId", "ShoesHolder"));
        Place<HolderEntity>(scene, "ShoesHolder");
        Place<HolderEntity>(scene, "ClothHolder", 0, ("_useMode", HolderUseModes.Component));

        foreach (var product in new[] { "Dress_1", "Dress_2", "DressTop_2_1", "DressStyle_1", "DressAccessory_1_2", "Shoes_1", "Shoes_2", "BraceletAccessory_1", "Earrings_1", "Perfume_1", "Bag_1", "Makeup_1", "Cloth_1" })
            Asset("Game/Paris/Segment_0/Holder/" + product);
        foreach (var icon in new[] { "Dress_1", "Dress_2", "Shoes_1", "Shoes_2", "Earrings_1", "BagDraft", "Cloth_1" })
            Asset("Game/Paris/Segment_0/Selector/" + icon);
        Asset("Game/Paris/RefillItems_AnimIcon");
        Asset("UI/Icons/Popup/Done");
        Prefab<UIClockProgress>("UI/UIElements/UIClockProgress");
        Prefab<UICounter>("UI/UIElements/UICounter");
        Prefab<UISelector>("UI/UIElements/UISelector");
        Prefab<UISharedSelector>("UI/UIElements/UISharedSelector");
        Prefab<UIDraft>("UI/UIElements/UIDraft");
    }

    private static T Place<T>(GameObject scene, string id, int index = 0, params (string field, object value)[] fields) where T : SceneEntity
    {
        var station = Child(scene, id + "_" + index);
        Named(station.AddComponent<Identity>(), "Entity", id).With("_index", index);
        station.AddComponent<Collider2D>();
        var entity = station.AddComponent<T>();
        foreach (var (field, value) in fields)
            entity.With(field, value);
        Fill(entity);
        if (index <= 1)
            Asset("Game/Paris/Segment_0/Scene/" + id);
        return entity;
    }

    private static Identity Named(Identity identity, string group, string id) => identity.With("_group", group).With("_id", id);

}
