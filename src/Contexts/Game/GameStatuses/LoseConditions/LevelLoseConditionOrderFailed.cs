using Contexts.Game.GameStatuses.Api;
using Kernel.HSM;
using Types;
using UniRx;

namespace Contexts.Game.GameStatuses.LoseConditions
{
    /// <summary>
    /// The level is lost when a character leaves without being served.
    /// </summary>
    [GameStatusLevelLoseCondition(LevelLoseConditionType.OrderFailed)]
    public class LevelLoseConditionOrderFailed : LevelLoseConditionBase
    {
        public override void Execute()
        {
            MessageRouter.Subscribe<CharacterStateChangedMessage>(msg =>
            {
                if (msg.State == CharacterState.CompleteOrder && !msg.Character.IsOrderSuccess) Finish();
            }).AddTo(_disposable);
        }
    }
}
