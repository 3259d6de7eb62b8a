public static partial class Consts
{
    public static partial class Resources
    {
        public static partial class Lobby
        {
            /// <summary>
            /// Lobby asset paths. SceneFormat takes one argument, and the item and icon formats
            /// take two.
            /// </summary>
            public const string SceneFormat = "Lobby/{0}/Scene";
            public const string SceneItemFormat = "Lobby/{0}/Scene/{1}";
            public const string IconItemFormat = "Lobby/{0}/Icons/{1}";
        }
    }
}
