using Contexts.Game.GameStatuses.Api;
using Contexts.Game.Systems;
using Kernel.ServiceLocator;
using Types;
using UniRx;

namespace Contexts.Game.GameStatuses.Conditions
{
    /// <summary>
    /// Ends the level when the orders it allows have all been used.
    /// </summary>
    [GameStatusLevelCondition(LevelConditionType.OrderUsed)]
    public class LevelConditionOrderUsed : LevelConditionBase
    {
        [StaticInject]
        private static GameSystem _gameSystem;

        public override void Execute()
        {
            _gameSystem._CharacterOrderUsed.Subscribe(used =>
            {
                if (_gameSystem.GetOrderUsedLeft() <= 0) Finish();
            }).AddTo(_disposable);
        }
    }
}
