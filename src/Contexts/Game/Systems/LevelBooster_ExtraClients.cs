using Kernel.ServiceLocator;

namespace Contexts.Game.Systems
{
    /// <summary>
    /// Efficiency more characters come to the level.
    /// </summary>
    public class LevelBooster_ExtraClients : LevelBoosterBase
    {
        [StaticInject] private static GameSystem _gameSystem;

        public override void Execute()
        {
            _gameSystem._TargetCharacters.Value += Config.Efficiency;
        }
    }
}
