public static partial class Consts
{
    /// <summary>
    /// Sound keys whose values differ from their member names. They are lower snake case, and some
    /// use other words, such as LevelComplete mapping to "congrats". Search by value when renaming
    /// clips.
    /// </summary>
    public static class Sounds
    {
        public const string LevelComplete = "congrats";
        public const string GameWin = "game_win";
        public const string GameLose = "game_lose";
        public const string Garbage = "garbage";
        public const string Check = "check";
        public const string MenuClick = "menu_click";
        public const string Bonus = "bonus";
        public const string NewEquipment = "new_equipment";
        public const string CameraShutter = "camera_shutter";
        public const string Confetti = "confetti";
        public const string Return = "return";
    }
}
