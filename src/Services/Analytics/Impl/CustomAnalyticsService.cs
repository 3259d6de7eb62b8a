/*
 * Forwards every IAnalytics call to four backends (Firebase, Unity, Facebook and AppsFlyer), so
 * callers hold a single analytics object. Awake creates the list and must run first, because every
 * other method uses the list and throws a NullReferenceException while it is null. Each call walks
 * the list in creation order. List.ForEach does not catch exceptions, so if one backend throws,
 * the backends after it miss that call.
 */
using System.Collections.Generic;
using Kernel.ServiceLocator;
using UnityEngine.Purchasing;

namespace Services.Analytics.Impl
{
    public class CustomAnalyticsService : IAnalytics
    {
        /// <summary>
        /// Null until Awake. After that it holds the same four instances, and no method adds or
        /// removes entries.
        /// </summary>
        private List<IAnalytics> _services;
        
        public void Awake()
        {
            // The order of this list is the order of every later forward, so AppsFlyer always
            // receives each call last.
            _services = new List<IAnalytics>
            {
                new FirebaseAnalyticsService(),
                new UnityAnalyticsService(),
                new FacebookAnalyticsService(),
                new AppsFlyerAnalyticsService(),
            };

            // Each backend's Awake runs right after the list is built, so every backend has been
            // awakened before Init can be forwarded.
            _services.ForEach(x => x.Awake());
        }

        public void Destroy()
        {
            // The null-conditional here and in Reset skips null entries, but the list itself is
            // not checked, so calling Destroy or Reset before Awake throws.
            _services.ForEach(x => x?.Destroy());
        }

        public void Reset()
        {
            _services.ForEach(x => x?.Reset());
        }
        
        public void Init()
        {
            // Init is forwarded without the per-entry null check used in Destroy and Reset.
            _services.ForEach(x => x.Init());
        }

        public void ContextChangedEvent(string current, string from)
        {
            _services.ForEach(x => x.ContextChangedEvent(current, from));   
        }

        public void ApplicationPauseEvent(string context)
        {
            _services.ForEach(x => x.ApplicationPauseEvent(context));   
        }

        public void ApplicationResumeEvent(string context)
        {
            _services.ForEach(x => x.ApplicationResumeEvent(context));  
        }
        
        public void SkinUnlockedEvent(string itemId, string skinId)
        {
            _services.ForEach(x => x.SkinUnlockedEvent(itemId, skinId));   
        }

        public void SkinsChangedEvent(int itemsClick, int skinsClick)
        {
            _services.ForEach(x => x.SkinsChangedEvent(itemsClick, skinsClick));   
        }

        public void LevelStartEvent(int levelNumber, int attempt)
        {
            _services.ForEach(x => x.LevelStartEvent(levelNumber, attempt));   
        }

        public void LevelCompleteEvent(int levelNumber, int attempt)
        {
            _services.ForEach(x => x.LevelCompleteEvent(levelNumber, attempt));   
        }

        public void LevelFailEvent(int levelNumber, int attempt)
        {
            _services.ForEach(x => x.LevelFailEvent(levelNumber, attempt));   
        }

        public void LevelRestartEvent(int levelNumber, int attempt)
        {
            _services.ForEach(x => x.LevelRestartEvent(levelNumber, attempt));   
        }

        public void LevelQuitEvent(int levelNumber, int attempt)
        {
            _services.ForEach(x => x.LevelQuitEvent(levelNumber, attempt));   
        }

        public void GameRestartEvent(int levelNumber, int attempt)
        {
            _services.ForEach(x => x.GameRestartEvent(levelNumber, attempt));   
        }
        
        public void EntityUnlockEvent(string entityId, int levelNumber)
        {
            _services.ForEach(x => x.EntityUnlockEvent(entityId, levelNumber));
        }

        public void TutorialStartEvent(string tutorialId)
        {
            _services.ForEach(x => x.TutorialStartEvent(tutorialId));
        }

        public void TutorialCompleteEvent(string tutorialId)
        {
            _services.ForEach(x => x.TutorialCompleteEvent(tutorialId));
        }
        
        public void TutorialStepEvent(string stepId)
        {
            _services.ForEach(x => x.TutorialStepEvent(stepId));
        }

        public void BoosterSpentEvent(string boosterId, int levelNumber, Types.BoosterScreenId screenId)
        {
            // The booster screen id is passed on unchanged, and each backend formats it in its own
            // way.
            _services.ForEach(x => x.BoosterSpentEvent(boosterId, levelNumber, screenId));
        }

        public void IAPTransactionEvent(Product product)
        {
            // Every backend receives the same Product object, one after another in list order.
            _services.ForEach(x => x.IAPTransactionEvent(product));
        }

        public void GoldAccrualEvent(int amount, Types.GoldAccrualType type)
        {
            _services.ForEach(x => x.GoldAccrualEvent(amount, type));
        }

        public void GoldSpendEvent(int amount, string productType, string productId)
        {
            _services.ForEach(x => x.GoldSpendEvent(amount, productType, productId));
        }
    }
}
