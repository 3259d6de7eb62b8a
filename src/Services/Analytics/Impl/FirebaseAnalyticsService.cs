/*
 * Sends game events to Firebase Analytics, but only after Firebase reports its dependencies as
 * available. Init takes a snapshot of the device identifier and three counters from the shared
 * analytics handler, then starts an asynchronous dependency check. If the check succeeds, its
 * continuation enables collection, sets user properties and the user id, and sets the ready flag.
 * Every public event method returns at once until that flag is set. After that, each builds its
 * own parameters, appends the three counters read live from the shared handler and, for most
 * events, the current city, segment and level, then logs the event under a fixed name. Level
 * completion, booster spending and purchases re-read their counter and send all three user
 * properties again.
 */
using System.Collections.Generic;
using Kernel.ServiceLocator;
using Services.GameCore;
using Support;
using Types;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Services.Analytics.Impl
{
    public class FirebaseAnalyticsService : IAnalytics, IService
    {
        /// <summary>
        /// Static game instance, marked for static injection. Only BoosterSpentEvent and
        /// GetLevelParameters read it, for the current context, city, segment and level.
        /// </summary>
        [StaticInject] private static IGameInstance _gameInstance;
        
        /// <summary>
        /// Set only as the last step of InitializeFirebase. Until then every event method drops its
        /// event without logging, so events raised before the async check finishes, or after it
        /// fails, are lost rather than queued.
        /// </summary>
        private bool _firebaseInitialized;
        
        /// <summary>
        /// The three counts below hold the values last sent as user properties. Event parameters
        /// instead read the shared handler directly in GetGlobalParameters, so the two can differ
        /// until the next refresh.
        /// </summary>
        private string _deviceUniqueIdentifier;
        private int _levelsCompletedCount;
        private int _productsPurchasedCount;
        private int _useBoostersCount;

        /// <summary>
        /// Empty lifecycle hooks; all setup happens in Init.
        /// </summary>
        public void Awake() { }
        public void Destroy() { }
        public void Reset() { }
        
        public void Init()
        {
            // Captured here and later passed to SetUserId, so events are tied to this device's
            // identifier.
            _deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
            // Initial counter snapshots. Later, only the event that changes a counter re-reads it
            // from the shared handler.
            _levelsCompletedCount = Contexts.Shared.SharedAnalyticsHandler.LevelsCompletedCount;
            _productsPurchasedCount = Contexts.Shared.SharedAnalyticsHandler.ProductsPurchasedCount;
            _useBoostersCount = Contexts.Shared.SharedAnalyticsHandler.BoostersSpentCount;
            
            // The check is asynchronous, so Init returns before Firebase is ready. The
            // continuation sets up analytics only when the status is Available; otherwise it logs
            // the status and the ready flag stays false, so every event method keeps returning
            // early.
            Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
                _dependencyStatus = task.Result;
                if (_dependencyStatus == Firebase.DependencyStatus.Available)
                    InitializeFirebase();
                else
                    Debug.LogError("Could not resolve all Firebase dependencies: " + _dependencyStatus);
            });
        }

        /// <summary>
        /// Starts as UnavailableOther and is overwritten with the check result. It is read only
        /// inside that continuation.
        /// </summary>
        private Firebase.DependencyStatus _dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

        /// <summary>
        /// Collection is enabled before the user properties and user id are set. The ready flag is
        /// set last, so event methods start logging only after the user's identity and properties
        /// are in place.
        /// </summary>
        private void InitializeFirebase()
        {
            Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
            
            UpdateUserProperties();

            Firebase.Analytics.FirebaseAnalytics.SetUserId(_deviceUniqueIdentifier);
            
            _firebaseInitialized = true;
        }

        /// <summary>
        /// Sends the cached counts rather than live handler values, converted to strings. For
        /// example, a count of 12 is sent as "12". Called from InitializeFirebase and after each
        /// event that refreshes a counter.
        /// </summary>
        private void UpdateUserProperties()
        {
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty("levels_completed_count", _levelsCompletedCount.ToString());
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty("products_purchased_count", _productsPurchasedCount.ToString());
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty("boosters_spent_count", _useBoostersCount.ToString());
        }

        /// <summary>
        /// Parameters go in a fixed order: event-specific values first, then the three counters,
        /// then city, segment and level.
        /// </summary>
        public void ContextChangedEvent(string current, string from)
        {
            if (!_firebaseInitialized)
                return;
            
            var parameters = new List<Firebase.Analytics.Parameter>
            {
                new Firebase.Analytics.Parameter("current", current),
                new Firebase.Analytics.Parameter("from", from)
            };
            
            // The counters come from the shared handler at call time, and the level values from
            // the game instance at call time. Neither uses the cached fields.
            parameters.AddRange(GetGlobalParameters());
            parameters.AddRange(GetLevelParameters());
            
            Firebase.Analytics.FirebaseAnalytics.LogEvent("context_changed", parameters.ToArray());
        }

        /// <summary>
        /// Pause and resume share the context_id parameter name. They differ only in the logged
        /// event name.
        /// </summary>
        public void ApplicationPauseEvent(string context)
        {
            if (!_firebaseInitialized)
                return;
            
            var parameters = new List<Firebase.Analytics.Parameter>
            {
                new Firebase.Analytics.Parameter("context_id", context)
            };
            
            parameters.AddRange(GetGlobalParameters());
            parameters.AddRange(GetLevelParameters());
            
            Firebase.Analytics.FirebaseAnalytics.LogEvent("application_pause", parameters.ToArray());
        }
        
        public void ApplicationResumeEvent(string context)
        {
            if (!_firebaseInitialized)
                return;
            
            var parameters = new List<Firebase.Analytics.Parameter>
            {
                new Firebase.Analytics.Parameter("context_id", context)
            };
            
            parameters.AddRange(GetGlobalParameters());
            parameters.AddRange(GetLevelParameters());
            
            Firebase.Analytics.FirebaseAnalytics.LogEvent("application_resume", parameters.ToArray());
        }

        /// <summary>
        /// Logs the unlocked item and skin identifiers as strings, along with the counter and level
        /// parameters.
        /// </summary>
        public void SkinUnlockedEvent(string itemId, string skinId)
        {
            if (!_firebaseInitialized)
                return;
            
            var parameters = new List<Firebase.Analytics.Parameter>
            {
                new Firebase.Analytics.Parameter("item_id", itemId),
                new Firebase.Analytics.Parameter("skin_id", skinId),
            };
            
            parameters.AddRange(GetGlobalParameters());
            parameters.AddRange(GetLevelParameters());
            
            Firebase.Analytics.FirebaseAnalytics.LogEvent("skin_unlocked", parameters.ToArray());
        }

        /// <summary>
        /// Both click counts go through the integer Parameter overload, not as strings.
        /// </summary>
        public void SkinsChangedEvent(int itemsClick, int skinsClick)
        {
            if (!_firebaseInitialized)
                return;
            
            var parameters = new List<Firebase.Analytics.Parameter>
            {
                new Firebase.Analytics.Parameter("items_click", itemsClick),
                new Firebase.Analytics.Parameter("skins_click", skinsClick)
            };
            
            parameters.AddRange(GetGlobalParameters());
            parameters.AddRange(GetLevelParameters());
            
            Firebase.Analytics.FirebaseAnalytics.LogEvent("skins_changed", parameters.ToArray());
        }
        
        /// <summary>
        /// The start, complete, fail, restart, quit and game-restart events all send the same
        /// level_number and attempt pair. Only the event name and any post-log refresh differ.
        /// </summary>
        public void LevelStartEvent(int levelNumber, int attempt)
        {
            if (!_firebaseInitialized)
                return;
            
            var parameters = new List<Firebase.Analytics.Parameter>
            {
                new Firebase.Analytics.Parameter("level_number", levelNumber),
                new Firebase.Analytics.Parameter("attempt", attempt)
            };
            
            parameters.AddRange(GetGlobalParameters());
            parameters.AddRange(GetLevelParameters());
            
            Firebase.Analytics.FirebaseAnalytics.LogEvent("level_start", parameters.ToArray());
        }

        public void LevelCompleteEvent(int levelNumber, int attempt)
        {
            if (!_firebaseInitialized)
                return;
            
            var parameters = new List<Firebase.Analytics.Parameter>
            {
                new Firebase.Analytics.Parameter("level_number", levelNumber),
                new Firebase.Analytics.Parameter("attempt", attempt)
            };
            
            parameters.AddRange(GetGlobalParameters());
            parameters.AddRange(GetLevelParameters());
            
            Firebase.Analytics.FirebaseAnalytics.LogEvent("level_complete", parameters.ToArray());
            
            // The event above already carried the live count in its parameters. Re-reading it here
            // brings the level user property up to date. For example, if the handler now reports
            // 5, "5" is sent and the other two properties are sent again with their cached values.
            _levelsCompletedCount = Contexts.Shared.SharedAnalyticsHandler.LevelsCompletedCount;
            UpdateUserProperties();
        }

        public void LevelFailEvent(int levelNumber, int attempt)
        {
            if (!_firebaseInitialized)
                return;
            
            var parameters = new List<Firebase.Analytics.Parameter>
            {
                new Firebase.Analytics.Parameter("level_number", levelNumber),
                new Firebase.Analytics.Parameter("attempt", attempt)
            };
            
            parameters.AddRange(GetGlobalParameters());
            parameters.AddRange(GetLevelParameters());
            
            Firebase.Analytics.FirebaseAnalytics.LogEvent("level_fail", parameters.ToArray());
        }

        public void LevelRestartEvent(int levelNumber, int attempt)
        {
            if (!_firebaseInitialized)
                return;
            
            var parameters = new List<Firebase.Analytics.Parameter>
            {
                new Firebase.Analytics.Parameter("level_number", levelNumber),
                new Firebase.Analytics.Parameter("attempt", attempt)
            };
            
            parameters.AddRange(GetGlobalParameters());
            parameters.AddRange(GetLevelParameters());
            
            Firebase.Analytics.FirebaseAnalytics.LogEvent("level_restart", parameters.ToArray());
        }

        public void LevelQuitEvent(int levelNumber, int attempt)
        {
            if (!_firebaseInitialized)
                return;
            
            var parameters = new List<Firebase.Analytics.Parameter>
            {
                new Firebase.Analytics.Parameter("level_number", levelNumber),
                new Firebase.Analytics.Parameter("attempt", attempt)
            };
            
            parameters.AddRange(GetGlobalParameters());
            parameters.AddRange(GetLevelParameters());
            
            Firebase.Analytics.FirebaseAnalytics.LogEvent("level_quit", parameters.ToArray());
        }

        public void GameRestartEvent(int levelNumber, int attempt)
        {
            if (!_firebaseInitialized)
                return;
            
            var parameters = new List<Firebase.Analytics.Parameter>
            {
                new Firebase.Analytics.Parameter("level_number", levelNumber),
                new Firebase.Analytics.Parameter("attempt", attempt)
            };
            
            parameters.AddRange(GetGlobalParameters());
            parameters.AddRange(GetLevelParameters());
            
            Firebase.Analytics.FirebaseAnalytics.LogEvent("game_restart", parameters.ToArray());
        }

        /// <summary>
        /// Takes its level number from the caller and also appends level_index from the game
        /// instance, so the two values can differ.
        /// </summary>
        public void EntityUnlockEvent(string entityId, int levelNumber)
        {
            if (!_firebaseInitialized)
                return;
            
            var parameters = new List<Firebase.Analytics.Parameter>
            {
                new Firebase.Analytics.Parameter("entity_id", entityId),
                new Firebase.Analytics.Parameter("level_number", levelNumber)
            };
            
            parameters.AddRange(GetGlobalParameters());
            parameters.AddRange(GetLevelParameters());
            
            Firebase.Analytics.FirebaseAnalytics.LogEvent("entity_unlock", parameters.ToArray());
        }

        /// <summary>
        /// The tutorial events attach only the counter parameters, not city, segment or level.
        /// </summary>
        public void TutorialStartEvent(string tutorialId)
        {
            if (!_firebaseInitialized)
                return;
            
            var parameters = new List<Firebase.Analytics.Parameter>
            {
                new Firebase.Analytics.Parameter("tutorial_id", tutorialId)
            };
            
            parameters.AddRange(GetGlobalParameters());
            
            Firebase.Analytics.FirebaseAnalytics.LogEvent("tutorial_start", parameters.ToArray());
        }

        public void TutorialCompleteEvent(string tutorialId)
        {
            if (!_firebaseInitialized)
                return;
            
            var parameters = new List<Firebase.Analytics.Parameter>
            {
                new Firebase.Analytics.Parameter("tutorial_id", tutorialId)
            };
            
            parameters.AddRange(GetGlobalParameters());
            
            Firebase.Analytics.FirebaseAnalytics.LogEvent("tutorial_complete", parameters.ToArray());
        }

        public void TutorialStepEvent(string stepId)
        {
            if (!_firebaseInitialized)
                return;
            
            var parameters = new List<Firebase.Analytics.Parameter>
            {
                new Firebase.Analytics.Parameter("step_id", stepId)
            };
            
            parameters.AddRange(GetGlobalParameters());
            
            Firebase.Analytics.FirebaseAnalytics.LogEvent("tutorial_step", parameters.ToArray());
        }

        /// <summary>
        /// The screen id enum is sent by its name via ToString, and the current context is read
        /// from the game instance at call time. Because level parameters are appended too,
        /// level_number from the caller and level_index from the game instance both appear.
        /// </summary>
        public void BoosterSpentEvent(string boosterId, int levelNumber, BoosterScreenId screenId)
        {
            if (!_firebaseInitialized)
                return;
            
            var parameters = new List<Firebase.Analytics.Parameter>
            {
                new Firebase.Analytics.Parameter("booster_id", boosterId),
                new Firebase.Analytics.Parameter("level_number", levelNumber),
                new Firebase.Analytics.Parameter("screen_id", screenId.ToString()),
                new Firebase.Analytics.Parameter("context_id", _gameInstance.CurrentContext.ToString())
            };
            
            parameters.AddRange(GetGlobalParameters());
            parameters.AddRange(GetLevelParameters());
            
            Firebase.Analytics.FirebaseAnalytics.LogEvent("booster_spent", parameters.ToArray());
            
            // Refreshed after logging, like the level and purchase counters. The new booster count
            // becomes a user property while the other two are re-sent from cache.
            _useBoostersCount = Contexts.Shared.SharedAnalyticsHandler.BoostersSpentCount;
            UpdateUserProperties();
        }

        /// <summary>
        /// Takes the product id from the product's definition and the transaction id from the
        /// product itself. Level parameters are not attached.
        /// </summary>
        public void IAPTransactionEvent(Product product)
        {
            if (!_firebaseInitialized)
                return;
            
            var definition = product.definition;
            
            var parameters = new List<Firebase.Analytics.Parameter>
            {
                new Firebase.Analytics.Parameter("product_id", definition.id),
                new Firebase.Analytics.Parameter("transaction_id", product.transactionID)
            };
            
            parameters.AddRange(GetGlobalParameters());
            
            Firebase.Analytics.FirebaseAnalytics.LogEvent("iap_transaction", parameters.ToArray());
            
            // Re-reads the purchase count from the shared handler and sends it as a user property
            // along with the two cached counts.
            _productsPurchasedCount = Contexts.Shared.SharedAnalyticsHandler.ProductsPurchasedCount;
            UpdateUserProperties();
        }

        /// <summary>
        /// The accrual type is sent by its enum name. Only counter parameters are added; there is
        /// no counter refresh.
        /// </summary>
        public void GoldAccrualEvent(int amount, GoldAccrualType type)
        {
            if (!_firebaseInitialized)
                return;
            
            var parameters = new List<Firebase.Analytics.Parameter>
            {
                new Firebase.Analytics.Parameter("amount", amount),
                new Firebase.Analytics.Parameter("accrual_type", type.ToString())
            };
            
            parameters.AddRange(GetGlobalParameters());
            
            Firebase.Analytics.FirebaseAnalytics.LogEvent("gold_accrual", parameters.ToArray());
        }

        /// <summary>
        /// Sends the spent amount with the caller's product type and id. Only counter parameters
        /// are added, and no user property changes.
        /// </summary>
        public void GoldSpendEvent(int amount, string productType, string productId)
        {
            if (!_firebaseInitialized)
                return;
            
            var parameters = new List<Firebase.Analytics.Parameter>
            {
                new Firebase.Analytics.Parameter("amount", amount),
                new Firebase.Analytics.Parameter("product_type", productType),
                new Firebase.Analytics.Parameter("product_id", productId),
            };
            
            parameters.AddRange(GetGlobalParameters());
            
            Firebase.Analytics.FirebaseAnalytics.LogEvent("gold_spend", parameters.ToArray());
        }

        /// <summary>
        /// Builds a new list on every call, so each event carries the counter values the shared
        /// handler reports at that moment.
        /// </summary>
        private List<Firebase.Analytics.Parameter> GetGlobalParameters()
        {
            return new List<Firebase.Analytics.Parameter>()
            {
                new("levels_completed_count", Contexts.Shared.SharedAnalyticsHandler.LevelsCompletedCount),
                new("products_purchased_count", Contexts.Shared.SharedAnalyticsHandler.ProductsPurchasedCount),
                new("boosters_spent_count", Contexts.Shared.SharedAnalyticsHandler.BoostersSpentCount)
            };
        }
        
        /// <summary>
        /// Reads the city, segment and level from the game instance. Called only by the event
        /// methods that attach level parameters.
        /// </summary>
        private List<Firebase.Analytics.Parameter> GetLevelParameters()
        {
            return new List<Firebase.Analytics.Parameter>()
            {
                new("city", _gameInstance.CurrentCity),
                new("segment_index", _gameInstance.CurrentSegment),
                new("level_index", _gameInstance.CurrentLevel)
            };
        }
    }
}
