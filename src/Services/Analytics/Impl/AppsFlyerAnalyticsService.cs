/*
 * Reports game events to AppsFlyer as rich events, each a flat string-to-string dictionary. Each
 * event method builds its own keys and then merges in a global block of lifetime counters from the
 * shared analytics handler. Gameplay events also merge a level block read from the injected game
 * instance. The result goes out in one trackRichEvent call with a fixed event name. Tutorial,
 * purchase and gold events take only the global block. Init finds the scene's
 * AppsFlyerAnalyticsBehaviour and starts it, but the event methods send whether or not that
 * happened.
 */
using System.Collections.Generic;
using Kernel.Extensions;
using Kernel.ServiceLocator;
using Services.GameCore;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Services.Analytics.Impl
{
    public class AppsFlyerAnalyticsService : IAnalytics
    {
        /// <summary>
        /// This class never assigns it, so it has to be set from outside before any event that
        /// builds the level block or calls BoosterSpentEvent; if it is still null, those calls
        /// throw a NullReferenceException.
        /// </summary>
        [StaticInject] private static IGameInstance _gameInstance;

        /// <summary>
        /// Holds whatever FindObjectOfType returned in Init, which may be null; apart from Init,
        /// nothing in this class reads it.
        /// </summary>
        private AppsFlyerAnalyticsBehaviour _behaviour;
        
        /// <summary>
        /// Awake, Destroy and Reset do nothing here; setup happens in Init, and each event's
        /// parameters are built fresh when it is sent.
        /// </summary>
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
            // FindObjectOfType returns the first active object of that type in the loaded scenes,
            // or null when there is none, so the behaviour must already be in a scene before Init
            // runs.
            _behaviour = Object.FindObjectOfType<AppsFlyerAnalyticsBehaviour>();
            
            // The behaviour is started only when it exists and its GameObject also carries an
            // AppsFlyerTrackerCallbacks component; otherwise Init returns without error and the
            // behaviour stays unstarted.
            if (_behaviour != null && _behaviour.GetComponent<AppsFlyerTrackerCallbacks>() != null)
            {
                _behaviour.Init();
            }
        }

        public void ContextChangedEvent(string current, string from)
        {
            var eventParameters = new Dictionary<string, string>
            {
                { "current", current },
                { "from", from },
            };
                
            // The event's own keys go in first, then the global and level blocks. None of the keys
            // in these three sets overlap, so the merge order does not change the result. A new
            // key that matches an existing one would be settled by AddRangeOverride.
            eventParameters.AddRangeOverride(GetGlobalParameters());
            eventParameters.AddRangeOverride(GetLevelParameters());
                
            // Each method sends exactly one fixed event name, so the name alone tells which method
            // produced an event.
            AppsFlyer.trackRichEvent("context_changed", eventParameters);
        }

        public void ApplicationPauseEvent(string context)
        {
            // The context string is sent under context_id, the same key that BoosterSpentEvent
            // fills from the game instance instead of from a parameter.
            var eventParameters = new Dictionary<string, string>
            {
                { "context_id", context }
            };
                
            eventParameters.AddRangeOverride(GetGlobalParameters());
            eventParameters.AddRangeOverride(GetLevelParameters());
                
            AppsFlyer.trackRichEvent("application_pause", eventParameters);
        }

        public void ApplicationResumeEvent(string context)
        {
            var eventParameters = new Dictionary<string, string>
            {
                { "context_id", context }
            };
                
            eventParameters.AddRangeOverride(GetGlobalParameters());
            eventParameters.AddRangeOverride(GetLevelParameters());
                
            AppsFlyer.trackRichEvent("application_resume", eventParameters);
        }

        public void SkinUnlockedEvent(string itemId, string skinId)
        {
            var eventParameters = new Dictionary<string, string>
            {
                { "item_id", itemId }, 
                { "skin_id", skinId }
            };
                
            eventParameters.AddRangeOverride(GetGlobalParameters());
            eventParameters.AddRangeOverride(GetLevelParameters());
                
            AppsFlyer.trackRichEvent("skin_unlocked", eventParameters);
        }

        public void SkinsChangedEvent(int itemsClick, int skinsClick)
        {
            // The click counts are sent as decimal text, so 3 and 12 become "3" and "12"; every
            // parameter value in these events is a string.
            var eventParameters = new Dictionary<string, string>
            {
                { "items_click", itemsClick.ToString() }, 
                { "skins_click", skinsClick.ToString() }, 
            };
                
            eventParameters.AddRangeOverride(GetGlobalParameters());
            eventParameters.AddRangeOverride(GetLevelParameters());

            AppsFlyer.trackRichEvent("skins_changed", eventParameters);
        }
        
        /// <summary>
        /// LevelStart, LevelComplete, LevelFail, LevelRestart, LevelQuit and GameRestart send the
        /// same keys and differ only in the event name. level_number comes from the caller, while
        /// level_index comes from the game instance, so both are sent and they can differ.
        /// </summary>
        public void LevelStartEvent(int levelNumber, int attempt)
        {
            var eventParameters = new Dictionary<string, string>
            {
                { "level_number", levelNumber.ToString() },
                { "attempt", attempt.ToString() }
            };
                
            eventParameters.AddRangeOverride(GetGlobalParameters());
            eventParameters.AddRangeOverride(GetLevelParameters());
                
            AppsFlyer.trackRichEvent("level_start", eventParameters);
        }

        public void LevelCompleteEvent(int levelNumber, int attempt)
        {
            var eventParameters = new Dictionary<string, string>
            {
                { "level_number", levelNumber.ToString() },
                { "attempt", attempt.ToString() }
            };
                
            eventParameters.AddRangeOverride(GetGlobalParameters());
            eventParameters.AddRangeOverride(GetLevelParameters());
                
            AppsFlyer.trackRichEvent("level_complete", eventParameters);
        }

        public void LevelFailEvent(int levelNumber, int attempt)
        {
            var eventParameters = new Dictionary<string, string>
            {
                { "level_number", levelNumber.ToString() },
                { "attempt", attempt.ToString() }
            };
                
            eventParameters.AddRangeOverride(GetGlobalParameters());
            eventParameters.AddRangeOverride(GetLevelParameters());
                
            AppsFlyer.trackRichEvent("level_fail", eventParameters);
        }

        public void LevelRestartEvent(int levelNumber, int attempt)
        {
            var eventParameters = new Dictionary<string, string>
            {
                { "level_number", levelNumber.ToString() },
                { "attempt", attempt.ToString() }
            };
                
            eventParameters.AddRangeOverride(GetGlobalParameters());
            eventParameters.AddRangeOverride(GetLevelParameters());
                
            AppsFlyer.trackRichEvent("level_restart", eventParameters);
        }

        public void LevelQuitEvent(int levelNumber, int attempt)
        {
            var eventParameters = new Dictionary<string, string>
            {
                { "level_number", levelNumber.ToString() },
                { "attempt", attempt.ToString() }
            };
                
            eventParameters.AddRangeOverride(GetGlobalParameters());
            eventParameters.AddRangeOverride(GetLevelParameters());
                
            AppsFlyer.trackRichEvent("level_quit", eventParameters);
        }

        public void GameRestartEvent(int levelNumber, int attempt)
        {
            var eventParameters = new Dictionary<string, string>
            {
                { "level_number", levelNumber.ToString() },
                { "attempt", attempt.ToString() }
            };
                
            eventParameters.AddRangeOverride(GetGlobalParameters());
            eventParameters.AddRangeOverride(GetLevelParameters());
                
            AppsFlyer.trackRichEvent("game_restart", eventParameters);
        }
        
        public void EntityUnlockEvent(string entityId, int levelNumber)
        {
            // The level number here comes only from the caller, although the merged level block
            // adds the game instance's own level_index as well.
            var eventParameters = new Dictionary<string, string>
            {
                { "entity_id", entityId },
                { "level_number", levelNumber.ToString() }
            };
                
            eventParameters.AddRangeOverride(GetGlobalParameters());
            eventParameters.AddRangeOverride(GetLevelParameters());
                
            AppsFlyer.trackRichEvent("entity_unlock", eventParameters);
        }

        public void TutorialStartEvent(string tutorialId)
        {
            // Tutorial events merge only the global counters, so they carry no city, segment or
            // level keys and never read the game instance.
            var eventParameters = new Dictionary<string, string>
            {
                { "tutorial_id", tutorialId }
            };
            
            eventParameters.AddRangeOverride(GetGlobalParameters());
            
            AppsFlyer.trackRichEvent("tutorial_start", eventParameters);
        }

        public void TutorialCompleteEvent(string tutorialId)
        {
            var eventParameters = new Dictionary<string, string>
            {
                { "tutorial_id", tutorialId } 
            };

            eventParameters.AddRangeOverride(GetGlobalParameters());
            
            AppsFlyer.trackRichEvent("tutorial_complete", eventParameters);
        }
        
        public void TutorialStepEvent(string stepId)
        {
            var eventParameters = new Dictionary<string, string>
            {
                { "step_id", stepId } 
            };

            eventParameters.AddRangeOverride(GetGlobalParameters());
            
            AppsFlyer.trackRichEvent("tutorial_step", eventParameters);
        }

        public void BoosterSpentEvent(string boosterId, int levelNumber, Types.BoosterScreenId screenId)
        {
            // context_id is read from the game instance's CurrentContext, so this event throws if
            // the instance is null even before the level block is built; screen_id is the ToString
            // text of screenId.
            var eventParameters = new Dictionary<string, string>
            {
                { "booster_id", boosterId },
                { "level_number", levelNumber.ToString() },
                { "screen_id", screenId.ToString() },
                { "context_id", _gameInstance.CurrentContext.ToString() }
            };
            
            eventParameters.AddRangeOverride(GetGlobalParameters());
            eventParameters.AddRangeOverride(GetLevelParameters());
            
            AppsFlyer.trackRichEvent("booster_spent", eventParameters);
        }

        public void IAPTransactionEvent(Product product)
        {
            // af_revenue and af_currency hold the price and currency, and product_id and
            // transaction_id identify the purchase.
            var definition = product.definition;
            // localizedPrice is converted with the current culture, so on a comma-decimal locale
            // 4.99 becomes "4,99", and replacing every comma gives "4.99". Default decimal
            // formatting adds no group separators, so only the decimal mark changes.
            var eventParameters = new Dictionary<string, string>
            {
                { "af_revenue", product.metadata.localizedPrice.ToString().Replace(",", ".") },
                { "af_currency", product.metadata.isoCurrencyCode },
                { "product_id", definition.id },
                { "transaction_id", product.transactionID }
            };
            
            // Purchases merge only the global counters, with no level block.
            eventParameters.AddRangeOverride(GetGlobalParameters());

            AppsFlyer.trackRichEvent("iap_transaction", eventParameters);
        }

        public void GoldAccrualEvent(int amount, Types.GoldAccrualType type)
        {
            // The accrual type is sent as its ToString text, and only the global counters are
            // merged.
            var eventParameters = new Dictionary<string, string>
            {
                { "amount", amount.ToString() }, 
                { "accrual_type", type.ToString() }
            };
            
            eventParameters.AddRangeOverride(GetGlobalParameters());
            
            AppsFlyer.trackRichEvent("gold_accrual", eventParameters);
        }

        public void GoldSpendEvent(int amount, string productType, string productId)
        {
            // Gold spending carries the caller's product type and id, plus the global counters
            // only.
            var eventParameters = new Dictionary<string, string>
            {
                { "amount", amount.ToString() }, 
                { "product_type", productType }, 
                { "product_id", productId }
            };

            eventParameters.AddRangeOverride(GetGlobalParameters());
            
            AppsFlyer.trackRichEvent("gold_spend", eventParameters);
        }

        /// <summary>
        /// Builds a new dictionary on each call from the shared analytics handler's three counters,
        /// so each event reports the counts as they stand when it is sent.
        /// </summary>
        private Dictionary<string, string> GetGlobalParameters()
        {
            return new Dictionary<string, string>
            {
                { "levels_completed_count", Contexts.Shared.SharedAnalyticsHandler.LevelsCompletedCount.ToString() },
                { "products_purchased_count", Contexts.Shared.SharedAnalyticsHandler.ProductsPurchasedCount.ToString() },
                { "boosters_spent_count", Contexts.Shared.SharedAnalyticsHandler.BoostersSpentCount.ToString() }
            };
        }
        
        /// <summary>
        /// Takes the current city, segment and level from the game instance; city is sent as it is
        /// and may be null, while segment and level are converted with ToString.
        /// </summary>
        private Dictionary<string, string> GetLevelParameters()
        {
            return new Dictionary<string, string>
            {
                { "city", _gameInstance.CurrentCity },
                { "segment_index", _gameInstance.CurrentSegment.ToString() },
                { "level_index", _gameInstance.CurrentLevel.ToString() },
            };
        }
    }
}
