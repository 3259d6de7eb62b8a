using Contexts.Game.GameStatuses.Api;
using Contexts.Game.Systems;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Types;
using UniRx;

namespace Contexts.Game.GameStatuses.Conditions
{
    /// <summary>
    /// Ends the level when no more characters are to come and the last one has left.
    /// </summary>
    [GameStatusLevelCondition(LevelConditionType.Characters)]
    public class LevelConditionCharacters : LevelConditionBase
    {
        [StaticInject]
        private static GameSystem _gameSystem;
        [StaticInject]
        private static CharactersSystem _charactersSystem;

        public override void Execute()
        {
            // CharactersSystem, subscribed before, has already taken the leaving character off the
            // scene.
            MessageRouter.Subscribe<CharacterStateChangedMessage>(msg =>
            {
                if (msg.State == CharacterState.Complete && _gameSystem.GameState == GameState.Play
                    && _gameSystem.GetCharactersLeft() <= 0 && _charactersSystem.Characters.Count == 0)
                    Finish();
            }).AddTo(_disposable);
        }
    }
}
