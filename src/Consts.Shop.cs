public static partial class Consts
{
    public static partial class Shop
    {
        /// <summary>
        /// MaxShowRecommended is an integer cap, set to 2.
        /// </summary>
        public const int MaxShowRecommended = 2;
    }
}
