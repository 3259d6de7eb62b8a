using Contexts.Game.GameStatuses.Api;
using Kernel.HSM;
using Types;
using UniRx;

namespace Contexts.Game.GameStatuses.LoseConditions
{
    /// <summary>
    /// The level is lost when a product is dropped from a holder.
    /// </summary>
    [GameStatusLevelLoseCondition(LevelLoseConditionType.ProductDropped)]
    public class LevelLoseConditionProductDropped : LevelLoseConditionBase
    {
        public override void Execute()
        {
            MessageRouter.Subscribe<HolderEntityDropCompleteMessage>(msg => Finish()).AddTo(_disposable);
        }
    }
}
