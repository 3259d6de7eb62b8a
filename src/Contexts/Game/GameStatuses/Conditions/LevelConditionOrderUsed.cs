using Contexts.Game.GameStatuses.Api;
using Contexts.Game.Systems;
using Kernel.HSM;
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
            // Hears the use after GameSystem and the target, subscribed before, have counted it.
            MessageRouter.Subscribe<CharacterUsedOrderMessage>(msg =>
            {
                if (_gameSystem.GetOrderUsedLeft() <= 0) Finish();
            }).AddTo(_disposable);
        }
    }
}
