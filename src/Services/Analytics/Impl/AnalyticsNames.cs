/*
 * Holds the fixed string keys used for analytics: one class of event names and one of the
 * parameter names that go with them. All values are lowercase snake_case literals, and every value
 * is currently distinct within its class, though nothing here enforces that. Because these are
 * const fields, the compiler copies each value into every assembly that reads it, so changing a
 * value means rebuilding each project that uses it.
 */
namespace Services.Analytics.Impl
{
    /// <summary>
    /// Event identifiers. Related events share a prefix (level_, tutorial_, gold_), so a new event
    /// in one of those groups should keep the same prefix.
    /// </summary>
    public static class AnalyticsEventNames
    {
        public const string ContextChanged = "context_changed";
        public const string ApplicationPause = "application_pause";
        public const string ApplicationResume = "application_resume";
        public const string SkinUnlocked = "skin_unlocked";
        public const string SkinsChanged = "skins_changed";
        public const string LevelStart = "level_start";
        public const string LevelComplete = "level_complete";
        public const string LevelFail = "level_fail";
        public const string LevelRestart = "level_restart";
        public const string LevelQuit = "level_quit";
        public const string GameRestart = "game_restart";
        public const string EntityUnlock = "entity_unlock";
        public const string TutorialStart = "tutorial_start";
        public const string TutorialComplete = "tutorial_complete";
        public const string TutorialStep = "tutorial_step";
        public const string BoosterSpent = "booster_spent";
        public const string IAPTransactionEvent = "iap_transaction";
        public const string GoldAccrual = "gold_accrual";
        public const string GoldSpend = "gold_spend";
    }

    /// <summary>
    /// Parameter keys used with the event names above. A key is only a string, so nothing here ties
    /// a key to a particular event, and which keys go with which event is left to each caller.
    /// </summary>
    public static class AnalyticsParameterNames
    {
        public const string LevelNumber = "level_number";
        public const string City = "city";
        public const string LevelIndex = "level_index";
        public const string SegmentIndex = "segment_index";
        public const string Attempt = "attempt";
        public const string EntityId = "entity_id";
        public const string TutorialId = "tutorial_id";
        public const string StepId = "step_id";
        public const string BoosterId = "booster_id";
        public const string ScreenId = "screen_id";
        public const string ContextId = "context_id";
        public const string AccrualType = "accrual_type";
        public const string ProductType = "product_type";
        public const string ProductId = "product_id";
        public const string TransactionId = "transaction_id";
        public const string Amount = "amount";
        public const string Current = "current";
        public const string From = "from";
        public const string ItemId = "item_id";
        public const string SkinId = "skin_id";
        public const string ItemsClick = "items_click";
        public const string SkinsClick = "skins_click";
        /// <summary>
        /// These three *_count keys name counters rather than ids; their values come entirely from
        /// the caller.
        /// </summary>
        public const string LevelsCompletedCount = "levels_completed_count";
        public const string ProductsPurchasedCount = "products_purchased_count";
        public const string BoostersSpentCount = "boosters_spent_count";
    }
}
