/*
 * Counts CharacterUsedOrderMessage events whose OrderId equals the target's Id and finishes the
 * target when that count reaches Count. With Count 3, the third matching message calls Finish.
 */
using Contexts.Game.GameStatuses.Api;
using Kernel.Utilities;
using UniRx;
using Contexts.Game.Messages;
using Kernel.HSM;
using Types;

namespace Contexts.Game.GameStatuses.Targets
{
	[GameStatusLevelTarget(LevelTargetType.OrderUsed)]
	public class LevelTargetOrderUsed : LevelTargetBase
	{
		int _usedCount;

		public override void Execute()
		{
			MessageRouter.Subscribe<CharacterUsedOrderMessage>(msg =>
			{
				if (msg.OrderId != Data.Id) return;

				_usedCount++;
				if (_usedCount >= Data.Count) Finish();
			}).AddTo(_disposable);
		}

		public override bool IsSuccess => _usedCount >= Data.Count;
	}
}
