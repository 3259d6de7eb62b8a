/// <summary>
/// Form identifiers, each value equal to its member name. A string typed by hand elsewhere is not
/// checked against this list, so referencing these constants keeps the names in step.
/// </summary>
public static class FormNames
{
    /// <summary>
    /// These two share their strings with the FormLayerNames entries of the same name.
    /// </summary>
    public const string ScreenBlocker = "ScreenBlocker";
    public const string Tutorial = "Tutorial";

    public const string DialogSimple = "DialogSimple";
    public const string DialogConfirmation = "DialogConfirmation";
    public const string TopMostHUD = "TopMostHUD";

    /// <summary>
    /// GameUI and GameTopUI hold the same strings as the matching ElementsBehaviourNames values.
    /// </summary>
    public const string GameHUD = "GameHUD";
    public const string GameUI = "GameUI";
    public const string GameTopUI = "GameTopUI";
    public const string ShopGold = "ShopGold";
    public const string GameComplete = "GameComplete";
    public const string LevelStart = "LevelStart";
    public const string LivesStatus = "LivesStatus";
    public const string Settings = "Settings";
    public const string GameOverWin = "GameOverWin";
    public const string GameOverLose = "GameOverLose";
    public const string GamePause = "GamePause";
    public const string GameRewards = "GameRewards";
    public const string GameNewItems = "GameNewItems";

    public const string MapHUD = "MapHUD";

    /// <summary>
    /// LobbyUI matches ElementsBehaviourNames.LobbyUI, just as MapUI below matches
    /// ElementsBehaviourNames.MapUI.
    /// </summary>
    public const string LobbyUI = "LobbyUI";
    public const string LobbyHUD = "LobbyHUD";

    public const string SelectSkin = "SelectSkin";

    public const string GameUpdate = "GameUpdate";

    public const string HomeUI = "HomeUI";

    public const string UpgradeShopItem = "UpgradeShopItem";

    public const string PlainMapUI = "PlainMapUI";
    public const string MapUI = "MapUI";
    public const string MapShop = "MapShop";
}
