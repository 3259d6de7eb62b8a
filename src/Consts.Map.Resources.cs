public static partial class Consts
{
    public static partial class Resources
    {
        public static partial class Map
        {
            /// <summary>
            /// Segment and ShopIconFormat each take two arguments, while Level is a fixed path with
            /// no arguments.
            /// </summary>
            public const string Segment = "Map/{0}/Segment_{1}";
            public const string Level = "Map/Common/MapLevel";
            public const string ShopIconFormat = "Map/{0}/ShopIcons/Shop_{1}";
        }
    }
}
