public static partial class Consts
{
    /// <summary>
    /// Layer name strings. UI holds the same value as SortingLayers.UI.
    /// </summary>
    public static class Layers
    {
        public const string UI = "UI";
    }
}
