public static partial class Consts
{
    public static partial class Game
    {
        /// <summary>
        /// Round timing and combo limits. BoosterFxesGroup is a group name string, not a path.
        /// </summary>
        public static class Common
        {
            public const float PodiumShowTime = 5f;
            public const float ComboTime = 2f;
            public const int MaxComboPoints = 5;
            public const string BoosterFxesGroup = "BoosterFxes";
        }
    }
}
