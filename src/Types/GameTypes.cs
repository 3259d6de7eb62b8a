/*
 * Small enums for a game session: outcome state, booster lifecycle, progress display and unlock
 * kind. None sets explicit values, so each starts at 0, which makes Play and
 * LevelBoosterStates.None the default(T) values.
 */
using Data;

namespace Types
{
    public enum GameState
    {
        Play,
        Win,
        Lose
    }

    public enum LevelBoosterStates
    {
        None,
        Applied,
        Triggered,
        Disposed
    }

    public enum ProgressTypes
    {
        Clock,
        Linear
    }

    public enum UnlockTypes
    {
        Entity,
        Table
    }
}
