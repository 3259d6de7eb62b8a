public static partial class Consts
{
    /// <summary>
    /// Booster identifiers. Each string value is identical to its member name.
    /// </summary>
    public static class Boosters
    {
        public const string ExtraLikes = "ExtraLikes";
        public const string ExtraClients = "ExtraClients";
        public const string ExtraTime = "ExtraTime";
    }
}
