using System;
using System.Collections.Generic;
using System.Linq;
using Contexts.States;
using Data;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Services.GameCore;
using Types;
using UnityEngine;

namespace Services.Data.Impl
{
    /// <summary>
    /// Completed tutorial ids live in the common save. A scope's tutorial is the first state listed
    /// for it in the tutorial data (the city's for Map, Game and Shop, the common one for the
    /// shared scopes) that is not completed and whose level or entity condition holds; the shared
    /// game hints hold on every level. A tutorial is announced as started the first time it is made
    /// in a run: the shared scopes are never completed and are made on every load, and the common
    /// map tutorial looks the Map scope up again.
    /// </summary>
    [RegisterSingleton(typeof(ITutorialService))]
    class TutorialService : ITutorialService
    {
        [StaticInject] static IDataService _dataService;
        [StaticInject] static IPlayerSaves _playerSaves;
        [StaticInject] static IMapDataProvider _mapDataProvider;
        [StaticInject] static IEntitiesDataProvider _entitiesDataProvider;
        [StaticInject] static IGameInstance _gameInstance;

        private readonly HashSet<string> _startedTutorials = new HashSet<string>();

        private List<string> CompletedTutorials { get { return _playerSaves.Data.Common.Tutorial.CompletedTutorials; } }

        public bool IsTutorialCompleted(string id)
        {
            return CompletedTutorials.Contains(id);
        }

        public bool IsTutorialStepExists(string id)
        {
            return _dataService.TutorialData.Steps.ContainsKey(id) || _dataService.TutorialCommonData.Steps.ContainsKey(id);
        }

        public void CompleteTutorial(string id)
        {
            if (IsTutorialCompleted(id))
                return;

            CompletedTutorials.Add(id);
            _playerSaves.SaveCommon();
            MessageRouter.Publish(new TutorialCompletedMessage { Id = id });
        }

        public TutorialBaseState CreateTutorial(TutorialScopes scope)
        {
            foreach (var stateData in GetStates(scope))
            {
                if (IsTutorialCompleted(stateData.Id) || scope != TutorialScopes.GameShared && !IsConditionMet(stateData))
                    continue;

                var type = Type.GetType(stateData.ClassFullName);
                if (type == null)
                {
                    Debug.LogError("Tutorial state class not found: " + stateData.ClassFullName);
                    continue;
                }

                if (_startedTutorials.Add(stateData.Id))
                    MessageRouter.Publish(new TutorialStartedMessage { Id = stateData.Id });
                return (TutorialBaseState)Activator.CreateInstance(type);
            }

            return null;
        }

        public void Awake()
        {
        }

        public void Destroy()
        {
        }

        public void Reset()
        {
        }

        private IEnumerable<TutorialBaseStateData> GetStates(TutorialScopes scope)
        {
            var city = _dataService.TutorialData;
            var common = _dataService.TutorialCommonData;
            switch (scope)
            {
                case TutorialScopes.Map: return city.MapStates ?? Enumerable.Empty<TutorialBaseStateData>();
                case TutorialScopes.MapShared: return common.MapStates ?? Enumerable.Empty<TutorialBaseStateData>();
                case TutorialScopes.Game: return city.GameStates ?? Enumerable.Empty<TutorialBaseStateData>();
                case TutorialScopes.GameShared: return common.GameStates ?? Enumerable.Empty<TutorialBaseStateData>();
                default: return city.ShopStates ?? Enumerable.Empty<TutorialBaseStateData>();
            }
        }

        private bool IsConditionMet(TutorialBaseStateData stateData)
        {
            switch (stateData)
            {
                case TutorialGameStateData game:
                    return game.SegmentIndex == _gameInstance.CurrentSegment && game.LevelIndex == _gameInstance.CurrentLevel;
                case TutorialMapStateData map:
                    return IsLevelConditionMet(stateData.Id, map.LevelData) && IsEntityConditionMet(map.EntityData);
                case TutorialShopStateData shop:
                    return IsLevelConditionMet(stateData.Id, shop.LevelData) && IsEntityConditionMet(shop.EntityData);
                default:
                    return true;
            }
        }

        /// <summary>
        /// The level must be in one of the listed states (a mask); a level already completed
        /// instead completes the tutorial when the data asks for that, so it is never shown.
        /// </summary>
        private bool IsLevelConditionMet(string id, TutorialMapLevelData levelData)
        {
            if (levelData == null)
                return true;

            var state = _mapDataProvider.GetLevelState(levelData.SegmentIndex, levelData.Index);
            if (state == LevelStates.Completed && !levelData.State.HasFlag(state) && levelData.CompleteTutorOnCompletedState)
            {
                CompleteTutorial(id);
                return false;
            }

            return levelData.State.HasFlag(state);
        }

        private bool IsEntityConditionMet(TutorialShopEntityData entityData)
        {
            return entityData == null || _entitiesDataProvider.GetEntityUpgradeLevel(entityData.EntityId) == entityData.UpgradeLevel;
        }
    }
}
