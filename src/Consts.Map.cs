/*
 * Map constants: the size of map part textures, the known city names, and the string keys of map
 * UI states.
 */
using UnityEngine;

public static partial class Consts
{
    public static class Map
    {
        /// <summary>
        /// Both axes are 1080, so every part texture is square.
        /// </summary>
        public static readonly Vector2Int PartTextureSize = new Vector2Int(1080, 1080);

        public static class Cities
        {
            /// <summary>
            /// C# resolves const references regardless of declaration order, so pointing at Paris,
            /// declared below, is valid.
            /// </summary>
            public const string DefaultCity = Paris;

            public const string Paris = "Paris";
        }

        /// <summary>
        /// Each state key string equals its member name, so renaming a member leaves the stored key
        /// unchanged.
        /// </summary>
        public static class States
        {
            public const string Root = "Root";
            public const string Tutorial = "Tutorial";

            public const string Main = "Main";
            public const string Shop = "Shop";
            public const string Settings = "Settings";
            public const string LevelStart = "LevelStart";
            public const string LivesStatus = "LivesStatus";
            public const string SocialLogin = "SocialLogin";
            public const string SocialLogout = "SocialLogout";
            public const string SuggestSocialLogin = "SuggestSocialLogin";
            public const string SuggestLoadCloudSaves = "SuggestLoadCloudSaves";
            public const string MapShop = "MapShop";
        }
    }
}
