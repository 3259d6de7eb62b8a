using System.Collections.Generic;
using System.Linq;
using Components;
using Contexts.Game.Components;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Managers;
using Services.Data;
using Services.GameCore;
using UnityEngine;
using Utilities;

namespace Contexts.Game.Systems
{
    /// <summary>
    /// Builds the level's scene: the segment's scene prefab, the stations unlocked up to this level
    /// with their upgrade and view, and the lists the game asks for (new stations, mannequins,
    /// trash).
    /// </summary>
    public class GameSceneSystem : IDisposableService
    {
        [StaticInject] private static IGameInstance _gameInstance;
        [StaticInject] private static IEntitiesDataProvider _entitiesDataProvider;
        [StaticInject] private static ISkinsService _skinsService;

        /// <summary>
        /// The stations this level unlocks or upgrades, revealed before play.
        /// </summary>
        public List<SceneEntity> NewEntities { get; private set; } = new List<SceneEntity>();
        public List<DummyEntity> DummyEntities { get; private set; } = new List<DummyEntity>();
        /// <summary>
        /// Where thrown products fly: the scene's Entity/Trash identity, if it has one.
        /// </summary>
        public Identity TrashEntity { get; private set; }

        public void Awake()
        {
        }

        public void Destroy()
        {
        }

        public void Reset()
        {
        }

        public void Generate()
        {
            var city = _gameInstance.CurrentCity;
            var segment = _gameInstance.CurrentSegment;
            ResourcesUtility.Instantiate<Transform>(string.Format(Consts.Resources.Game.ScenePrefabFormat, city, segment));

            // Free upgrades up to this level are granted here; each one is reported.
            var unlocked = _entitiesDataProvider.UnlockLevelEntities(segment, _gameInstance.CurrentLevel);
            foreach (var pair in unlocked)
                MessageRouter.Publish(new UnlockLevelEntityMessage { Id = pair.Key, Level = pair.Value });

            var unlockedEntities = _entitiesDataProvider.GetUnlockedEntities(segment);
            var identities = (IdentityManager.GetGroup("Entity") ?? new IdentityIdCollection())
                .SelectMany(id => id.Value.Values).ToList();
            foreach (var identity in identities)
            {
                var entity = identity.GetComponent<SceneEntity>();
                if (entity == null || !unlockedEntities.ContainsKey(identity.Id))
                    continue;

                // Set at once: the entities read their upgrade in their Start.
                entity.Data = unlockedEntities[identity.Id];
                entity.UpgradeLevel = _entitiesDataProvider.GetEntityUpgradeLevel(identity.Id, segment);
                entity.UpgradeData = _entitiesDataProvider.GetEntityUpgradeData(identity.Id, entity.UpgradeLevel, segment);
                // The view is the station's skin in use (its own id when it has none).
                var skinId = _skinsService.GetUsedSkin(identity.Id);
                var view = ResourcesUtility.Instantiate<Transform>(string.Format(Consts.Resources.Game.SceneItemFormat, city, segment, skinId), entity.Pivot);
                if (view != null)
                    entity.ViewLoadedHandler(view);
                entity.IsRegistered = true;

                if (unlocked.ContainsKey(identity.Id))
                    NewEntities.Add(entity);
                if (entity is DummyEntity dummy)
                    DummyEntities.Add(dummy);
            }

            TrashEntity = IdentityManager.GetIdentity("Entity", "Trash");
        }
    }
}
