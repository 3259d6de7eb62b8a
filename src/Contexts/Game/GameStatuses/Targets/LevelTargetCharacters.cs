/*
 * Finishes a characters level target once the game system's count of successful character orders
 * reaches the target's Count. The subscription is kept in _disposable, and IsSuccess repeats the
 * same comparison on demand.
 */
using Contexts.Game.GameStatuses.Api;
using Contexts.Game.Systems;
using Kernel.ServiceLocator;
using Kernel.Utilities;
using UniRx;
using Types;

namespace Contexts.Game.GameStatuses.Targets
{
	[GameStatusLevelTarget(LevelTargetType.Characters)]
	public class LevelTargetCharacters : LevelTargetBase
	{
		[StaticInject]
		static GameSystem _gameSystem;

		public override void Execute()
		{
			_gameSystem._CharactersOrderSuccess.Subscribe(orderSuccess =>
			{
				if(orderSuccess >= Data.Count) Finish();
			}).AddTo(_disposable);
		}

		public override bool IsSuccess => _gameSystem.CharactersOrderSuccess >= Data.Count;
	}
}
