/*
 * Forwards game messages to the analytics service. The constructor subscribes one handler per
 * message type through MessageRouter, and each handler turns the message fields into an analytics
 * event call. Every subscription is added to one CompositeDisposable, so Dispose ends them
 * together. Running totals for completed levels, purchased products and spent boosters are static
 * properties backed by PlayerPrefs, and the purchase and booster handlers bump their counts before
 * reporting.
 */
using UnityEngine;

using System;
using UniRx;

using Services.Analytics;
using Services.GameCore;
using Services.Data;

using Kernel.SaveData;
using Kernel.ServiceLocator;
using Kernel.HSM;

using Contexts;


namespace Contexts.Shared
{
	public class SharedAnalyticsHandler : IDisposable
	{
		[StaticInject]
		static IAnalytics _analytics;

        [StaticInject]
        static IGameInstance _gameInstance;

        [StaticInject]
        static IMapDataProvider _mapDataProvider;

        /// <summary>
        /// Each counter reads its PlayerPrefs key on every get and writes it on every set,
        /// returning 0 while the key is absent, so the value outlives this object.
        /// </summary>
        public static int LevelsCompletedCount 
        {
            get { return PlayerPrefs.GetInt("Analytics.LevelsCompleted", 0); }
            set { PlayerPrefs.SetInt("Analytics.LevelsCompleted", value); }
        }

        public static int ProductsPurchasedCount 
        {
            get { return PlayerPrefs.GetInt("Analytics.ProductsPurchasedCount", 0); }
            set { PlayerPrefs.SetInt("Analytics.ProductsPurchasedCount", value); }
        }

        public static int BoostersSpentCount 
        {
            get { return PlayerPrefs.GetInt("Analytics.BoostersSpentCount", 0); }
            set { PlayerPrefs.SetInt("Analytics.BoostersSpentCount", value); }
        }
        
        private CompositeDisposable _disposable;

        public SharedAnalyticsHandler()
		{
			_disposable = new CompositeDisposable();

			// The new and previous context names are forwarded in that order.
			MessageRouter.Subscribe<ContextChangedMessage>((msg) =>
														   {
																_analytics.ContextChangedEvent(msg.Current, msg.From);

															}).AddTo(_disposable);

			MessageRouter.Subscribe<ApplicationPauseMessage>((msg) =>
														    {
																// PauseState true reports a pause and false a
																// resume, both tagged with the context active at
																// that moment.
																if(msg.PauseState)
																{
																	_analytics.ApplicationPauseEvent(_gameInstance.CurrentContext.ToString());
																}
																else
																{
																	_analytics.ApplicationResumeEvent(_gameInstance.CurrentContext.ToString());
																}

															}).AddTo(_disposable);

            MessageRouter.Subscribe<UseSkinMessage>((msg) =>
                                                    {
                // Only skins granted as rewards produce an unlock event; other skin uses are not
                // reported here.
                if (msg.IsReward) {
                    _analytics.SkinUnlockedEvent(msg.ItemId, msg.SkinId);
                }
            }).AddTo(_disposable);

			MessageRouter.Subscribe<SkinsChangedMessage>((msg) =>
														{
				_analytics.SkinsChangedEvent(msg.ItemsClick, msg.SkinsClick);
			}).AddTo(_disposable);

			MessageRouter.Subscribe<TutorialStartedMessage>((msg) =>
			{
                Debug.LogWarning("TutorialStartedMessage: " + msg.Id);
                _analytics.TutorialStartEvent(msg.Id);
			}).AddTo(_disposable);

			MessageRouter.Subscribe<TutorialCompletedMessage>((msg) =>
			{
                _analytics.TutorialCompleteEvent(msg.Id);
			}).AddTo(_disposable);

			MessageRouter.Subscribe<TutorialStepMessage>((msg) =>
			{
                _analytics.TutorialStepEvent(msg.Id);
			}).AddTo(_disposable);

            MessageRouter.Subscribe<UsedBoosterMessage>((msg) =>
            {
                // The ++ reads the stored count and writes it back plus one; a stored 4 becomes 5.
                BoostersSpentCount++;

                // The level number comes from the segment and level on the game instance at the
                // moment the booster message arrives.
                var level = _mapDataProvider.GetLevelNumber(_gameInstance.CurrentSegment, _gameInstance.CurrentLevel);

                _analytics.BoosterSpentEvent(msg.Id, level, msg.ScreenId);
            }).AddTo(_disposable);

            MessageRouter.Subscribe<PurchasedProductMessage>((msg) =>
            {
                ProductsPurchasedCount++;

                _analytics.IAPTransactionEvent(msg.Product);
            }).AddTo(_disposable);

            MessageRouter.Subscribe<GoldAccrualMessage>((msg) =>
            {
                _analytics.GoldAccrualEvent(msg.Amount, msg.AccrualType);
            }).AddTo(_disposable);

            MessageRouter.Subscribe<GoldSpendMessage>((msg) =>
            {
                _analytics.GoldSpendEvent(msg.Amount, msg.ProductType, msg.ProductId);
            }).AddTo(_disposable);
        }

		public void Dispose()
		{
			if(_disposable != null)
			{
				_disposable.Dispose();
			}
		}
	}
}
