/*
 * Finishes the level's condition once GameSystem's timer drops to zero or below, through a
 * subscription that Terminate clears so Restart can subscribe again.
 */
using Contexts.Game.GameStatuses.Api;
using Contexts.Game.Systems;
using Kernel.ServiceLocator;
using Types;
using UniRx;

namespace Contexts.Game.GameStatuses.Conditions
{
    /// <summary>
    /// Ends the level when the timer runs out.
    /// </summary>
    [GameStatusLevelCondition(LevelConditionType.Time)]
    public class LevelConditionTime : LevelConditionBase
    {
        [StaticInject]
        private static GameSystem _gameSystem;

        public override void Execute()
        {
            _gameSystem._Timer.Subscribe(timer =>
            {
                // Checking at or below zero catches a timer that steps past zero in one tick, and
                // Finish ignores any later calls in the same run.
                if (timer <= 0) Finish();
            }).AddTo(_disposable);
        }
    }
}
