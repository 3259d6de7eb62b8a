/// <summary>
/// Element behaviour keys. Each value equals its member name and matches a FormNames entry.
/// </summary>
public static class ElementsBehaviourNames
{
    public const string LobbyUI = "LobbyUI";
    public const string GameUI = "GameUI";
    public const string GameTopUI = "GameTopUI";
    public const string MapUI = "MapUI";
}
