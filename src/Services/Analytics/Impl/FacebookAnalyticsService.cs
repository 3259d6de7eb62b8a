/*
 * Reports gameplay, tutorial, economy and purchase events to the Facebook SDK. Each event method
 * builds a dictionary from its own arguments and merges in the counters from GetGlobalParameters.
 * Most gameplay events also merge in the player's current position from GetLevelParameters. The
 * result goes to FB.LogAppEvent under a fixed event name, except purchases, which go to
 * FB.LogPurchase with the store price and currency. The class keeps no instance state and reads
 * the injected game instance and the SharedAnalyticsHandler counters fresh on every call.
 */
using System.Collections.Generic;
using Contexts.Shared;
using Facebook.Unity;
using Kernel.ServiceLocator;
using Newtonsoft.Json;
using Services.GameCore;
using Stores.Inventory;
using Types;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Services.Analytics.Impl
{
    public class FacebookAnalyticsService : IAnalytics, IService
    {
        /// <summary>
        /// Static and filled by injection, so it is shared by every instance. It must be set before
        /// BoosterSpentEvent or any method that calls GetLevelParameters runs, or those calls throw
        /// a NullReferenceException.
        /// </summary>
        [StaticInject] private static IGameInstance         _gameInstance;

        #region public methods

        /// <summary>
        /// Awake, Destroy and Reset are empty because the class holds nothing to create or release
        /// between calls.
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

        #region IAnalytics

        /// <summary>
        /// Empty: nothing in this class has to run before events are logged.
        /// </summary>
        public void Init()
        {
        }

        public void ContextChangedEvent(string current, string from)
        {
            var json = new Dictionary<string, object>
            {
                ["current"] = current,
                ["from"]    = from
            };

            // No argument key clashes with the global or level keys, so the merge order does not
            // change which values are sent.
            json.AddRangeOverride(GetGlobalParameters());
            
            json.AddRangeOverride(GetLevelParameters());

            // The null is the SDK's optional value-to-sum, so this event carries parameters only
            // and no numeric amount.
            FB.LogAppEvent("context_changed", null, json);
        }

        /// <summary>
        /// Pause and resume send the same payload, so they are told apart only by the event name.
        /// </summary>
        public void ApplicationPauseEvent(string context)
        {
            var json = new Dictionary<string, object>
            {
                ["context_id"] = context
            };

            json.AddRangeOverride(GetGlobalParameters());
            
            json.AddRangeOverride(GetLevelParameters());

            FB.LogAppEvent("application_pause", null, json);
        }

        public void ApplicationResumeEvent(string context)
        {
            var json = new Dictionary<string, object>
            {
                ["context_id"] = context
            };
            
            json.AddRangeOverride(GetGlobalParameters());
            
            json.AddRangeOverride(GetLevelParameters());

            FB.LogAppEvent("application_resume", null, json);
        }

        /// <summary>
        /// skin_unlocked carries both ids, so the skin can be traced back to the item it belongs
        /// to.
        /// </summary>
        public void SkinUnlockedEvent(string itemId, string skinId)
        {
            var json = new Dictionary<string, object>
            {
                ["item_id"]    = itemId,
                ["skin_id"]    = skinId,
            };
            
            json.AddRangeOverride(GetGlobalParameters());
            
            json.AddRangeOverride(GetLevelParameters());
            
            FB.LogAppEvent("skin_unlocked", null, json);
        }
        
        /// <summary>
        /// Sends the two click counts supplied by the caller. This class does not count clicks
        /// itself.
        /// </summary>
        public void SkinsChangedEvent(int itemsClick, int skinsClick)
        {
            var json = new Dictionary<string, object>
            {
                ["items_click"]    = itemsClick,
                ["skins_click"]    = skinsClick
            };
            
            json.AddRangeOverride(GetGlobalParameters());
            
            json.AddRangeOverride(GetLevelParameters());
            
            FB.LogAppEvent("skins_changed", null, json);
        }
        
        /// <summary>
        /// The level start, complete, fail, restart and quit events and GameRestartEvent all send
        /// level_number and attempt plus both parameter sets. Only the event name differs between
        /// them. level_number comes from the caller and level_index comes from the game instance,
        /// so both values appear side by side.
        /// </summary>
        public void LevelStartEvent(int levelNumber, int attempt)
        {
            var json = new Dictionary<string, object>
            {
                ["level_number"]  = levelNumber,
                ["attempt"]       = attempt
            };
            
            json.AddRangeOverride(GetGlobalParameters());
            
            json.AddRangeOverride(GetLevelParameters());

            FB.LogAppEvent("level_start", null, json);
        }
        
        public void LevelCompleteEvent(int levelNumber, int attempt)
        {
            var json = new Dictionary<string, object>
            {
                ["level_number"]  = levelNumber,
                ["attempt"]       = attempt
            };

            json.AddRangeOverride(GetGlobalParameters());
            
            json.AddRangeOverride(GetLevelParameters());
            
            FB.LogAppEvent("level_complete", null, json);
        }
        
        public void LevelFailEvent(int levelNumber, int attempt)
        {
            var json = new Dictionary<string, object>
            {
                ["level_number"]  = levelNumber,
                ["attempt"]       = attempt
            };
            
            json.AddRangeOverride(GetGlobalParameters());
            
            json.AddRangeOverride(GetLevelParameters());

            FB.LogAppEvent("level_fail", null, json);
        }
        
        public void LevelRestartEvent(int levelNumber, int attempt)
        {
            var json = new Dictionary<string, object>
            {
                ["level_number"]  = levelNumber,
                ["attempt"]       = attempt
            };
            
            json.AddRangeOverride(GetGlobalParameters());
            
            json.AddRangeOverride(GetLevelParameters());
            
            FB.LogAppEvent("level_restart", null, json);
        }
        
        public void LevelQuitEvent(int levelNumber, int attempt)
        {
            var json = new Dictionary<string, object>
            {
                ["level_number"]  = levelNumber,
                ["attempt"]       = attempt
            };
            
            json.AddRangeOverride(GetGlobalParameters());
            
            json.AddRangeOverride(GetLevelParameters());

            FB.LogAppEvent("level_quit", null, json);
        }

        public void GameRestartEvent(int levelNumber, int attempt)
        {
            var json = new Dictionary<string, object>
            {
                ["level_number"]  = levelNumber,
                ["attempt"]       = attempt
            };
            
            json.AddRangeOverride(GetGlobalParameters());
            
            json.AddRangeOverride(GetLevelParameters());

            FB.LogAppEvent("game_restart", null, json);
        }

        /// <summary>
        /// Records the level number at which the entity was unlocked, alongside the current
        /// position from GetLevelParameters.
        /// </summary>
        public void EntityUnlockEvent(string entityId, int levelNumber)
        {
            var json = new Dictionary<string, object>
            {
                ["entity_id"]     = entityId,
                ["level_number"]  = levelNumber
            };
            
            json.AddRangeOverride(GetGlobalParameters());
            
            json.AddRangeOverride(GetLevelParameters());

            FB.LogAppEvent("entity_unlock", null, json);
        }

        public void TutorialStartEvent(string tutorialId)
        {
            var json = new Dictionary<string, object>
            {
                ["tutorial_id"]   = tutorialId
            };
            
            // The three tutorial events merge only the global counters, so they carry no city,
            // segment or level index.
            json.AddRangeOverride(GetGlobalParameters());

            FB.LogAppEvent("tutorial_start", null, json);
        }

        public void TutorialCompleteEvent(string tutorialId)
        {
            var json = new Dictionary<string, object>
            {
                ["tutorial_id"]  = tutorialId,
            };
            
            json.AddRangeOverride(GetGlobalParameters());

            FB.LogAppEvent("tutorial_complete", null, json);
        }

        public void TutorialStepEvent(string stepId)
        {
            var json = new Dictionary<string, object>
            {
                ["step_id"]  = stepId,
            };
            
            json.AddRangeOverride(GetGlobalParameters());

            FB.LogAppEvent("tutorial_step", null, json);
        }
        
        public void BoosterSpentEvent(string boosterId, int levelNumber, BoosterScreenId screenId)
        {
            // Besides the caller's values, this also reads CurrentContext from the game instance.
            // screen_id holds the enum value itself rather than a string.
            var json = new Dictionary<string, object>
            {
                ["booster_id"]   = boosterId,
                ["level_number"] = levelNumber,
                ["screen_id"]    = screenId,
                ["context_id"]   = _gameInstance.CurrentContext
            };
            
            json.AddRangeOverride(GetGlobalParameters());
            
            json.AddRangeOverride(GetLevelParameters());

            FB.LogAppEvent("booster_spent", null, json);
        }
        
        public void IAPTransactionEvent(Product product)
        {
            // definition.id is the store product id, and transactionID is the receipt's
            // transaction identifier.
            var definition = product.definition;

            var json = new Dictionary<string, object>
            {
                ["product_id"]        = definition.id,
                ["transaction_id"]    = product.transactionID,
            };
            
            // Purchases carry the global counters but no level position.
            json.AddRangeOverride(GetGlobalParameters());

            // localizedPrice is a decimal in Unity IAP and is cast here because LogPurchase takes
            // a float amount. The currency code comes from the same metadata, so amount and
            // currency always describe the same price.
            FB.LogPurchase((float)product.metadata.localizedPrice, product.metadata.isoCurrencyCode, json);
        }
        
        public void GoldAccrualEvent(int amount, GoldAccrualType type)
        {
            // accrual_type is stored as the enum value passed in.
            var json = new Dictionary<string, object>
            {
                ["amount"]       = amount,
                ["accrual_type"] = type,
            };
            
            json.AddRangeOverride(GetGlobalParameters());

            FB.LogAppEvent("gold_accrual", null, json);
        }
        
        /// <summary>
        /// product_type and product_id are the caller's strings, which are separate from any store
        /// product id.
        /// </summary>
        public void GoldSpendEvent(int amount, string productType, string productId)
        {
            var json = new Dictionary<string, object>
            {
                ["amount"]       = amount,
                ["product_type"] = productType,
                ["product_id"]   = productId
            };
            
            json.AddRangeOverride(GetGlobalParameters());

            FB.LogAppEvent("gold_spend", null, json);
        }

        #endregion

        #endregion

        #region private methods
    
        /// <summary>
        /// Returns a new dictionary on each call, so callers can merge it without sharing state.
        /// The counts are read at call time, so each event reflects the counters as they stood when
        /// it was logged.
        /// </summary>
        private Dictionary<string, object> GetGlobalParameters()
        {
            return new Dictionary<string, object>
            {
                ["levels_completed_count"]  = SharedAnalyticsHandler.LevelsCompletedCount,
                ["products_purchased_count"]= SharedAnalyticsHandler.ProductsPurchasedCount,
                ["boosters_spent_count"]    = SharedAnalyticsHandler.BoostersSpentCount
            };
        }
        
        /// <summary>
        /// Reads city, segment and level from the game instance at call time. Two events logged
        /// around a level change can therefore report different positions.
        /// </summary>
        private Dictionary<string, object> GetLevelParameters()
        {
            return new Dictionary<string, object>
            {
                ["city"]            = _gameInstance.CurrentCity,
                ["segment_index"]   = _gameInstance.CurrentSegment,
                ["level_index"]     = _gameInstance.CurrentLevel
            };
        }

        #endregion
    }
}
