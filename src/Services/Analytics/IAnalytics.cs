/*
 * Defines the analytics service contract: an Init call plus one method per tracked event, covering
 * context changes, app pause and resume, skins, the level lifecycle, unlocks, tutorials, boosters,
 * purchases and gold.
 */
using Kernel.ServiceLocator;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

namespace Services.Analytics
{
	public interface IAnalytics : IService
	{
		void Init();

		void ContextChangedEvent(string current, string from);

		void ApplicationPauseEvent(string context);

		void ApplicationResumeEvent(string context);

		void SkinUnlockedEvent(string itemId, string skinId);

		void SkinsChangedEvent(int itemsClick, int skinsClick);

		void LevelStartEvent(int levelNumber, int attempt);

		void LevelCompleteEvent(int levelNumber, int attempt);

		void LevelFailEvent(int levelNumber, int attempt);

		void LevelRestartEvent(int levelNumber, int attempt);

		void LevelQuitEvent(int levelNumber, int attempt);

		void GameRestartEvent(int levelNumber, int attempt);

		void EntityUnlockEvent(string entityId, int levelNumber);

		void TutorialStartEvent(string tutorialId);

		void TutorialCompleteEvent(string tutorialId);

		void TutorialStepEvent(string stepId);

		void BoosterSpentEvent(string boosterId, int levelNumber, Types.BoosterScreenId screenId);

		void IAPTransactionEvent(Product product);

		void GoldAccrualEvent(int amount, Types.GoldAccrualType type);

		/// <summary>
		/// productId is optional and defaults to null, so a caller can report a spend with only an
		/// amount and a product type.
		/// </summary>
		void GoldSpendEvent(int amount, string productType, string productId = null);
	}
}
