public static partial class Consts
{
    public static partial class Game
    {
        /// <summary>
        /// Entity tuning that holds a single float, ForceRefillAddTime.
        /// </summary>
        public static class Entities
        {
            public const float ForceRefillAddTime = 1.5f;
        }
    }
}
