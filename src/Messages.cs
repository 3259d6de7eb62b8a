// Router messages that files in several namespaces publish or handle; they sit in the global
// namespace, the only one all of those files see.

/// <summary>
/// Context names are ContextId values as text.
/// </summary>
public class ContextChangedMessage
{
    public string Current { get; set; }
    public string From { get; set; }
}

public class ApplicationPauseMessage
{
    public bool PauseState { get; set; }
}

/// <summary>
/// Playlist is a MasterAudio playlist name ("Map", "Game").
/// </summary>
public class StartPlaylistMessage
{
    public string Playlist { get; set; }
}

public class SetupPlaylistMessage
{
    public bool Mute { get; set; }
}

public class GameUpdateMessage
{
}

public class GoldAccrualMessage
{
    public int Amount { get; set; }
    public Types.GoldAccrualType AccrualType { get; set; }
}

public class GoldSpendMessage
{
    public int Amount { get; set; }
    public string ProductType { get; set; }
    public string ProductId { get; set; }
}

public class PurchasedProductMessage
{
    public UnityEngine.Purchasing.Product Product { get; set; }
}

public class UseSkinMessage
{
    public bool IsReward { get; set; }
    public string ItemId { get; set; }
    public string SkinId { get; set; }
}

public class SkinsChangedMessage
{
    public int ItemsClick { get; set; }
    public int SkinsClick { get; set; }
}

public class UsedBoosterMessage
{
    public string Id { get; set; }
    public Types.BoosterScreenId ScreenId { get; set; }
}

public class TutorialStepMessage
{
    public string Id { get; set; }
}

public class TutorialStartedMessage
{
    public string Id { get; set; }
}

public class TutorialCompletedMessage
{
    public string Id { get; set; }
}

public class OpenShopGoldMessage
{
}

public class OpenSettingsMessage
{
}

public class LoadLobbyMessage
{
}

public class LoadShopMessage
{
}

public class LoadHomeMessage
{
}

public class LoadPlainMapMessage
{
}

/// <summary>
/// Id is the IAP product id (IAPData.Id).
/// </summary>
public class BuyIAPMessage
{
    public string Id { get; set; }
}

/// <summary>
/// Count lives for Price gold (ShopGoldData.LivesAddCount, LivesPrice).
/// </summary>
public class BuyLivesMessage
{
    public int Count { get; set; }
    public int Price { get; set; }
}

public class SocialLoginMessage
{
}

public class SocialLoginCompleteMessage
{
    public bool IsLoggedIn { get; set; }
}

public class SocialLogoutMessage
{
}

public class SocialLogoutCompleteMessage
{
}

public class LoadCloudSavesCompleteMessage
{
    public bool CloudSavesLoaded { get; set; }
}

public class ShownBoostersPanelMessage
{
}
