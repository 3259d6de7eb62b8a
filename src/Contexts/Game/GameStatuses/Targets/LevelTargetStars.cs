/*
 * Finishes a stars level target once a stars value emitted by the game system reaches Count.
 * IsSuccess reads the current stars value for the same check.
 */
using Contexts.Game.GameStatuses.Api;
using Contexts.Game.Systems;
using Kernel.ServiceLocator;
using Kernel.Utilities;
using UniRx;
using Types;

namespace Contexts.Game.GameStatuses.Targets
{
	[GameStatusLevelTarget(LevelTargetType.Stars)]
	public class LevelTargetStars : LevelTargetBase
	{
		[StaticInject]
		static GameSystem _gameSystem;

		public override void Execute()
		{
			_gameSystem._Stars.Subscribe(stars =>
			{
				if(stars >= Data.Count) Finish();
			}).AddTo(_disposable);
		}

		public override bool IsSuccess => _gameSystem.Stars >= Data.Count;
	}
}
