public static partial class Consts
{
    /// <summary>
    /// Playlist keys whose values match the member names Map and Game.
    /// </summary>
    public static class Playlists
    {
        public const string Map = "Map";
        public const string Game = "Game";
    }
}
