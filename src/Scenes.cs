/// <summary>
/// Scene names as constants. Each value equals its member name, so the scene files must keep these
/// exact names.
/// </summary>
public static class Scenes
{
    public const string Entry = "Entry";
    public const string Kernel = "Kernel";
    public const string Map = "Map";
    public const string Game = "Game";
    public const string Lobby = "Lobby";
    public const string Home = "Home";
    public const string Shop = "Shop";
    public const string PlainMap = "PlainMap";
}
