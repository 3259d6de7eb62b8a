namespace Contexts.Game
{
    /// <summary>
    /// Names of the events the game's tutorial state machines wait for.
    /// </summary>
    public static class GameMessages
    {
        /// <summary>
        /// The event a running tutorial state machine is given when the tutorial closes.
        /// </summary>
        public const string TUTORIAL_CLOSED = "TUTORIAL_CLOSED";
    }
}
