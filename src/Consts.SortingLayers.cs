public static partial class Consts
{
    /// <summary>
    /// Sorting layer names are passed as strings, so each value must match a sorting layer defined
    /// in the Unity project settings.
    /// </summary>
    public static class SortingLayers
    {
        public const string Default = "Default";
        public const string AboveDefault = "AboveDefault";

        public const string MapBack = "MapBack";
        public const string MapLevel = "MapLevel";
        public const string MapFront = "MapFront";

        public const string UI = "UI";
    }
}
