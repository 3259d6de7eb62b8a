/*
 * Sends gameplay, tutorial, booster, purchase and gold events to Unity Analytics as custom events.
 * Each public event method builds a new dictionary with its own keys, merges in the counters from
 * GetGlobalParameters and, for most events, the city, segment and level position from
 * GetLevelParameters, then posts it under a fixed snake_case event name. Counters are read from
 * SharedAnalyticsHandler and the level position from the statically injected game instance at the
 * moment of sending, so nothing is cached between events. Init sets the user id and enables device
 * stats for the events that follow.
 */
using System.Collections.Generic;
using Contexts.Shared;
using Kernel.ServiceLocator;
using Services.GameCore;
using Types;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

namespace Services.Analytics.Impl
{
    public class UnityAnalyticsService : IAnalytics, IService
    {
        /// <summary>
        /// Static, so one game instance is shared by every instance of this service.
        /// GetLevelParameters and BoosterSpentEvent dereference it, so it must be assigned before
        /// any event that carries level parameters is sent, or those calls throw a
        /// NullReferenceException.
        /// </summary>
        [StaticInject] private static IGameInstance _gameInstance;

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
            // The player is identified by device rather than by account, so everyone playing on
            // one device reports as a single user.
            UnityEngine.Analytics.Analytics.SetUserId(SystemInfo.deviceUniqueIdentifier);
            UnityEngine.Analytics.Analytics.deviceStatsEnabled = true;
        }

        public void ContextChangedEvent(string current, string from)
        {
            var eventData = new Dictionary<string, object>
            {
                { "current", current },
                { "from", from }
            };
            // The global keys, the level keys and this event's own keys are all distinct, so the
            // two merges only add entries. If a new key ever clashed, the outcome would depend on
            // how AddRangeOverride treats existing keys.
            eventData.AddRangeOverride(GetGlobalParameters());
            eventData.AddRangeOverride(GetLevelParameters());
            UnityEngine.Analytics.AnalyticsEvent.Custom("context_changed", eventData);
        }

        /// <summary>
        /// Pause and resume send the caller's context string under context_id, alongside the
        /// current city, segment and level read from the game instance.
        /// </summary>
        public void ApplicationPauseEvent(string context)
        {
            var eventData = new Dictionary<string, object>
            {
                { "context_id", context }
            };
            eventData.AddRangeOverride(GetGlobalParameters());
            eventData.AddRangeOverride(GetLevelParameters());
            UnityEngine.Analytics.AnalyticsEvent.Custom("application_pause", eventData);
        }

        public void ApplicationResumeEvent(string context)
        {
            var eventData = new Dictionary<string, object>
            {
                { "context_id", context }
            };
            eventData.AddRangeOverride(GetGlobalParameters());
            eventData.AddRangeOverride(GetLevelParameters());
            UnityEngine.Analytics.AnalyticsEvent.Custom("application_resume", eventData);
        }

        public void SkinUnlockedEvent(string itemId, string skinId)
        {
            var eventData = new Dictionary<string, object>
            {
                { "item_id", itemId },
                { "skin_id", skinId }
            };
            eventData.AddRangeOverride(GetGlobalParameters());
            eventData.AddRangeOverride(GetLevelParameters());
            UnityEngine.Analytics.AnalyticsEvent.Custom("skin_unlocked", eventData);
        }

        /// <summary>
        /// The payload holds the two click counts supplied by the caller.
        /// </summary>
        public void SkinsChangedEvent(int itemsClick, int skinsClick)
        {
            var eventData = new Dictionary<string, object>
            {
                { "items_click", itemsClick },
                { "skins_click", skinsClick }
            };
            eventData.AddRangeOverride(GetGlobalParameters());
            eventData.AddRangeOverride(GetLevelParameters());
            UnityEngine.Analytics.AnalyticsEvent.Custom("skins_changed", eventData);
        }

        /// <summary>
        /// LevelStart, LevelComplete, LevelFail, LevelRestart, LevelQuit and GameRestart send
        /// identical payloads, so they differ only by event name. For example, LevelStartEvent(3,
        /// 2) sends level_start with level_number 3, attempt 2, the three counters, and city,
        /// segment_index and level_index.
        /// </summary>
        public void LevelStartEvent(int levelNumber, int attempt)
        {
            // level_number comes from the caller, while level_index is read from the game
            // instance, so both appear in the event and can disagree if the caller passes a
            // different number.
            var eventData = new Dictionary<string, object>
            {
                { "level_number", levelNumber },
                { "attempt", attempt }
            };
            eventData.AddRangeOverride(GetGlobalParameters());
            eventData.AddRangeOverride(GetLevelParameters());
            UnityEngine.Analytics.AnalyticsEvent.Custom("level_start", eventData);
        }

        public void LevelCompleteEvent(int levelNumber, int attempt)
        {
            var eventData = new Dictionary<string, object>
            {
                { "level_number", levelNumber },
                { "attempt", attempt }
            };
            eventData.AddRangeOverride(GetGlobalParameters());
            eventData.AddRangeOverride(GetLevelParameters());
            UnityEngine.Analytics.AnalyticsEvent.Custom("level_complete", eventData);
        }

        public void LevelFailEvent(int levelNumber, int attempt)
        {
            var eventData = new Dictionary<string, object>
            {
                { "level_number", levelNumber },
                { "attempt", attempt }
            };
            eventData.AddRangeOverride(GetGlobalParameters());
            eventData.AddRangeOverride(GetLevelParameters());
            UnityEngine.Analytics.AnalyticsEvent.Custom("level_fail", eventData);
        }

        public void LevelRestartEvent(int levelNumber, int attempt)
        {
            var eventData = new Dictionary<string, object>
            {
                { "level_number", levelNumber },
                { "attempt", attempt }
            };
            eventData.AddRangeOverride(GetGlobalParameters());
            eventData.AddRangeOverride(GetLevelParameters());
            UnityEngine.Analytics.AnalyticsEvent.Custom("level_restart", eventData);
        }

        public void LevelQuitEvent(int levelNumber, int attempt)
        {
            var eventData = new Dictionary<string, object>
            {
                { "level_number", levelNumber },
                { "attempt", attempt }
            };
            eventData.AddRangeOverride(GetGlobalParameters());
            eventData.AddRangeOverride(GetLevelParameters());
            UnityEngine.Analytics.AnalyticsEvent.Custom("level_quit", eventData);
        }

        public void GameRestartEvent(int levelNumber, int attempt)
        {
            var eventData = new Dictionary<string, object>
            {
                { "level_number", levelNumber },
                { "attempt", attempt }
            };
            eventData.AddRangeOverride(GetGlobalParameters());
            eventData.AddRangeOverride(GetLevelParameters());
            UnityEngine.Analytics.AnalyticsEvent.Custom("game_restart", eventData);
        }

        /// <summary>
        /// entity_unlock keeps the caller's level_number next to the level_index from
        /// GetLevelParameters.
        /// </summary>
        public void EntityUnlockEvent(string entityId, int levelNumber)
        {
            var eventData = new Dictionary<string, object>
            {
                { "entity_id", entityId },
                { "level_number", levelNumber }
            };
            eventData.AddRangeOverride(GetGlobalParameters());
            eventData.AddRangeOverride(GetLevelParameters());
            UnityEngine.Analytics.AnalyticsEvent.Custom("entity_unlock", eventData);
        }

        /// <summary>
        /// The three tutorial events add only the global counters and never touch _gameInstance, so
        /// they can be sent before the game instance has been injected.
        /// </summary>
        public void TutorialStartEvent(string tutorialId)
        {
            var eventData = new Dictionary<string, object>
            {
                { "tutorial_id", tutorialId }
            };
            eventData.AddRangeOverride(GetGlobalParameters());
            UnityEngine.Analytics.AnalyticsEvent.Custom("tutorial_start", eventData);
        }

        public void TutorialCompleteEvent(string tutorialId)
        {
            var eventData = new Dictionary<string, object>
            {
                { "tutorial_id", tutorialId }
            };
            eventData.AddRangeOverride(GetGlobalParameters());
            UnityEngine.Analytics.AnalyticsEvent.Custom("tutorial_complete", eventData);
        }

        public void TutorialStepEvent(string stepId)
        {
            var eventData = new Dictionary<string, object>
            {
                { "step_id", stepId }
            };
            eventData.AddRangeOverride(GetGlobalParameters());
            UnityEngine.Analytics.AnalyticsEvent.Custom("tutorial_step", eventData);
        }

        /// <summary>
        /// Unlike the pause and resume events, context_id here is taken from
        /// _gameInstance.CurrentContext rather than passed in. screenId is stored as a boxed enum
        /// value, not as a string.
        /// </summary>
        public void BoosterSpentEvent(string boosterId, int levelNumber, BoosterScreenId screenId)
        {
            var eventData = new Dictionary<string, object>
            {
                { "booster_id", boosterId },
                { "level_number", levelNumber },
                { "screen_id", screenId },
                { "context_id", _gameInstance.CurrentContext }
            };
            eventData.AddRangeOverride(GetGlobalParameters());
            eventData.AddRangeOverride(GetLevelParameters());
            UnityEngine.Analytics.AnalyticsEvent.Custom("booster_spent", eventData);
        }

        public void IAPTransactionEvent(Product product)
        {
            // A null product throws here. Only the store product id and the transaction id are
            // sent, with no price or currency, and no level parameters are added.
            var definition = product.definition;
            var eventData = new Dictionary<string, object>
            {
                { "product_id", definition.id },
                { "transaction_id", product.transactionID }
            };
            eventData.AddRangeOverride(GetGlobalParameters());
            UnityEngine.Analytics.AnalyticsEvent.Custom("iap_transaction", eventData);
        }

        /// <summary>
        /// accrual_type is stored as a boxed GoldAccrualType enum value. Like GoldSpendEvent, this
        /// event carries only the global counters.
        /// </summary>
        public void GoldAccrualEvent(int amount, GoldAccrualType type)
        {
            var eventData = new Dictionary<string, object>
            {
                { "amount", amount },
                { "accrual_type", type }
            };
            eventData.AddRangeOverride(GetGlobalParameters());
            UnityEngine.Analytics.AnalyticsEvent.Custom("gold_accrual", eventData);
        }

        /// <summary>
        /// product_type and product_id are free strings from the caller, so their values are
        /// unrelated to the IAP product_id sent by IAPTransactionEvent.
        /// </summary>
        public void GoldSpendEvent(int amount, string productType, string productId)
        {
            var eventData = new Dictionary<string, object>
            {
                { "amount", amount },
                { "product_type", productType },
                { "product_id", productId }
            };
            eventData.AddRangeOverride(GetGlobalParameters());
            UnityEngine.Analytics.AnalyticsEvent.Custom("gold_spend", eventData);
        }

        /// <summary>
        /// A new dictionary is built on every call, so merging it into an event never changes state
        /// shared with other events. The values are a snapshot of the SharedAnalyticsHandler
        /// counters at the moment of sending.
        /// </summary>
        private Dictionary<string, object> GetGlobalParameters()
        {
            return new Dictionary<string, object>
            {
                { "levels_completed_count", SharedAnalyticsHandler.LevelsCompletedCount },
                { "products_purchased_count", SharedAnalyticsHandler.ProductsPurchasedCount },
                { "boosters_spent_count", SharedAnalyticsHandler.BoostersSpentCount }
            };
        }

        /// <summary>
        /// Reads the current city, segment and level from _gameInstance on every call, so each
        /// event reports the position at send time, not the position at which the event was
        /// triggered.
        /// </summary>
        private Dictionary<string, object> GetLevelParameters()
        {
            return new Dictionary<string, object>
            {
                { "city", _gameInstance.CurrentCity },
                { "segment_index", _gameInstance.CurrentSegment },
                { "level_index", _gameInstance.CurrentLevel }
            };
        }
    }
}
