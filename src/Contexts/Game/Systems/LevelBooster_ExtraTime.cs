using Kernel.ServiceLocator;

namespace Contexts.Game.Systems
{
    /// <summary>
    /// Efficiency more seconds on the timer.
    /// </summary>
    public class LevelBooster_ExtraTime : LevelBoosterBase
    {
        [StaticInject] private static GameSystem _gameSystem;

        public override void Execute()
        {
            _gameSystem._Timer.Value += Config.Efficiency;
        }
    }
}
