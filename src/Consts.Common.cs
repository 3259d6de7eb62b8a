public static partial class Consts
{
    /// <summary>
    /// Global lives and gold values. ComeBackNotificationDelay is computed at compile time as 24 *
    /// 60 = 1440.
    /// </summary>
    public static class Common
    {
        public const int MaxLives = 5;
        public const int LifeRestoringTime = 600;
        public const int StartGold = 0;
        public const int ComeBackNotificationDelay = 24 * 60;
    }
}
