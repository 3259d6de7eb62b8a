public static partial class Consts
{
    public static partial class Resources
    {
        public static partial class Shop
        {
            /// <summary>
            /// Shop asset paths. The locked item path takes no arguments.
            /// </summary>
            public const string SceneItemLockedPrefab = "Shop/ShopItem_Locked";
            public const string CityFormat = "Shop/{0}/";
            public const string SegmentFormat = "Shop/{0}/Segment_{1}/";
            public const string ScenePrefabFormat = "Shop/{0}/Segment_{1}/Scene";
            public const string SceneItemFormat = "Shop/{0}/Segment_{1}/Scene/{2}";
            /// <summary>
            /// With ("Paris", 1, "X", 2) the count variant gives
            /// Shop/Paris/Segment_1/UpgradeIcons/X_Count-2. The default variant uses three slots,
            /// and string.Format ignores any fourth argument.
            /// </summary>
            public const string UpgradeIconDefaultFormat = "Shop/{0}/Segment_{1}/UpgradeIcons/{2}_Default";
            public const string UpgradeIconCountFormat = "Shop/{0}/Segment_{1}/UpgradeIcons/{2}_Count-{3}";
        }
    }
}
