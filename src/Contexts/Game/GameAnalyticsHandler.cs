/*
 * Turns game-flow and shop messages from MessageRouter into analytics events. The level number is
 * worked out once, in the constructor, from the current segment and level. Every level event then
 * reports that same number, while the attempt count is read fresh each time an event fires. All
 * subscriptions are held in one CompositeDisposable, and Dispose ends them together. The injected
 * statics must already be set when the constructor runs, because it dereferences them straight
 * away.
 */
using Contexts.Shared;
using Contexts.Shop;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Services.Analytics;
using Services.Data;
using Services.GameCore;
using System;
using UniRx;
using UnityEngine;

namespace Contexts.Game
{
    public class GameAnalyticsHandler : IDisposable
    {
        [StaticInject]
        private static IAnalytics _analytics;

        [StaticInject]
        private static IGameInstance _gameInstance;

        [StaticInject]
        private static IMapDataProvider _mapDataProvider;

        CompositeDisposable _disposable;

        public GameAnalyticsHandler()
        {
            _disposable = new CompositeDisposable();

            // Each handler captures this value, so a handler still subscribed after a level change
            // keeps reporting the level that was current at construction.
            var levelNumber = _mapDataProvider.GetLevelNumber(_gameInstance.CurrentSegment, _gameInstance.CurrentLevel);

            MessageRouter.Subscribe<GameStartMessage>(msg =>
            {
                _analytics.LevelStartEvent(levelNumber, _gameInstance.CurrentGameAttempt);
            })
            .AddTo(_disposable);

            MessageRouter.Subscribe<LevelRestartMessage>(msg =>
            {
                _analytics.LevelRestartEvent(levelNumber, _gameInstance.CurrentGameAttempt);
            })
            .AddTo(_disposable);

            MessageRouter.Subscribe<RestartGameMessage>(msg =>
            {
                _analytics.GameRestartEvent(levelNumber, _gameInstance.CurrentGameAttempt);
            })
            .AddTo(_disposable);

            MessageRouter.Subscribe<GameOverMessage>(msg =>
            {
                // Only Win and Lose send an event, and any other state is ignored. A win also
                // raises the shared completed-level counter before the event is sent.
                if (msg.GameState == Types.GameState.Win)
                {
                    SharedAnalyticsHandler.LevelsCompletedCount++;
                    _analytics.LevelCompleteEvent(levelNumber, _gameInstance.CurrentGameAttempt);
                }
                else if (msg.GameState == Types.GameState.Lose)
                {
                    _analytics.LevelFailEvent(levelNumber, _gameInstance.CurrentGameAttempt);
                }
            })
            .AddTo(_disposable);

            MessageRouter.Subscribe<LevelQuitMessage>(msg =>
            {
                _analytics.LevelQuitEvent(levelNumber, _gameInstance.CurrentGameAttempt);
            })
            .AddTo(_disposable);

            MessageRouter.Subscribe<UnlockLevelEntityMessage>(msg =>
            {
                _analytics.EntityUnlockEvent(msg.Id, msg.Level);
            })
            .AddTo(_disposable);

            MessageRouter.Subscribe<ShopItemUpgradedMessage>(msg =>
            {
                // Shop upgrades are reported through the same entity-unlock event as in-level
                // unlocks, using the message's id and level.
                _analytics.EntityUnlockEvent(msg.Id, msg.Level);
            })
            .AddTo(_disposable);
        }


        public void Dispose()
        {
            _disposable?.Dispose();
        }
    }
}
