public static partial class Consts
{
    public static partial class Game
    {
        /// <summary>
        /// Tuning values for characters: speeds, wait intervals and spawn counts.
        /// </summary>
        public static class Character
        {
            public const float MoveSpeed = 546.0f / 100f;
            /// <summary>
            /// Tied to MoveSpeed, so any change to MoveSpeed rescales this value by the same
            /// factor.
            /// </summary>
            public const float PodiumMoveSpeed = MoveSpeed / 5.46f; // = 1f
            public const float PodiumMoveAnimationSpeed = 1.2f;
            public const float RestoreProgressPerOrder = 0.33f;
            public const float FirstWait = 2f;
            public const float MinWait = 1f;
            /// <summary>
            /// The Min/Max pairs give ranges: NormalWaitMin to NormalWaitMax spans 3 to 7, and
            /// CreateMin to CreateMax spans 1 to 2.
            /// </summary>
            public const float NormalWaitMin = 3f;
            public const float NormalWaitMax = 7f;
            public const int CreateMin = 1;
            public const int CreateMax = 2;
            public const float MakeupSlow = 0.33f;
        }
    }
}
