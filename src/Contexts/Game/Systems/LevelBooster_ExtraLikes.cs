/*
 * Each successful serve gets Efficiency more likes in GameSystem, on top of GameSystem's own
 * count, and each one publishes the Triggered state.
 */
using Kernel.HSM;
using Kernel.ServiceLocator;
using Types;
using UniRx;

namespace Contexts.Game.Systems
{
    /// <summary>
    /// Every character served gives Efficiency more likes.
    /// </summary>
    public class LevelBooster_ExtraLikes : LevelBoosterBase
    {
        [StaticInject] private static GameSystem _gameSystem;

        public override void Execute()
        {
            // Clearing first means a rerun from GameSystem.Init replaces the subscription instead
            // of adding a second one that would double the likes.
            _disposable.Clear();
            MessageRouter.Subscribe<CharacterStateChangedMessage>(msg =>
            {
                if (msg.State == CharacterState.CompleteOrder && msg.Character.IsOrderSuccess)
                {
                    _gameSystem._Likes.Value += Config.Efficiency;
                    Trigger();
                }
            }).AddTo(_disposable);
        }
    }
}
