/*
 * Implements IAnalytics with every member empty, so it sends nothing and keeps no state. Calls are
 * accepted in any order, including events before Awake or Init.
 */
using Kernel.ServiceLocator;
using UnityEngine.Purchasing;

namespace Services.Analytics.Impl
{
	/// <summary>
	/// Unlike CustomAnalyticsService, which throws when used before Awake, this class needs no
	/// setup call.
	/// </summary>
	public class EmptyAnalyticsService : IAnalytics
	{
		public void Awake()
		{
		}
		
		public void Destroy()
		{
		}

		public void Reset()
		{
		}

		public void Init()
		{
		}

		public void ContextChangedEvent(string current, string from)
		{
		}

		public void ApplicationPauseEvent(string context)
		{
		}

		public void ApplicationResumeEvent(string context)
		{
		}

		public void SkinUnlockedEvent(string itemId, string skinId)
		{
		}

		public void SkinsChangedEvent(int itemsClick, int skinsClick)
		{
		}

		public void LevelStartEvent(int levelNumber, int attempt)
		{
		}
		
		public void LevelCompleteEvent(int levelNumber, int attempt)
		{
		}
		
		public void LevelFailEvent(int levelNumber, int attempt)
		{
		}
		
		public void LevelRestartEvent(int levelNumber, int attempt)
		{
		}
		
		public void LevelQuitEvent(int levelNumber, int attempt)
		{
		}

		public void GameRestartEvent(int levelNumber, int attempt)
		{
		}

		public void EntityUnlockEvent(string entityId, int levelNumber)
		{
		}

		public void TutorialStartEvent(string tutorialId)
		{
		}

		public void TutorialCompleteEvent(string tutorialId)
		{
		}
		
		public void TutorialStepEvent(string stepId)
		{
		}

		public void BoosterSpentEvent(string boosterId, int levelNumber, Types.BoosterScreenId screenId)
		{
		}

		/// <summary>
		/// No member of product is read, so any Product, even null, is accepted.
		/// </summary>
		public void IAPTransactionEvent(Product product)
		{
		}

		public void GoldAccrualEvent(int amount, Types.GoldAccrualType type)
		{
		}

		public void GoldSpendEvent(int amount, string productType, string productId)
		{
		}
	}
}
