/*
 * Finishes a likes level target when a value pushed by the game system's likes stream reaches the
 * target's Count. IsSuccess compares the current likes total the same way.
 */
using Contexts.Game.GameStatuses.Api;
using Contexts.Game.Systems;
using Kernel.ServiceLocator;
using Kernel.Utilities;
using UniRx;
using Types;

namespace Contexts.Game.GameStatuses.Targets
{
	[GameStatusLevelTarget(LevelTargetType.Likes)]
	public class LevelTargetLikes : LevelTargetBase
	{
		[StaticInject]
		static GameSystem _gameSystem;

		public override void Execute()
		{
			_gameSystem._Likes.Subscribe(likes =>
			{
				if (likes >= Data.Count) Finish();

			}).AddTo(_disposable);
		}

		public override bool IsSuccess => _gameSystem.Likes >= Data.Count;
	}
}
