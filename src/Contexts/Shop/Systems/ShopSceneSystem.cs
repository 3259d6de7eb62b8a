/*
 * Builds the shop scene. Generate instantiates the scene prefab for the current city and segment,
 * then walks every identity in the Entity group and sets each shop entity's recommended flag,
 * capping how many are shown.
 */
using Components;
using Services.GameCore;
using UnityEngine;
using Managers;
using Kernel.ServiceLocator;
using Contexts.Shop.Components;

namespace Contexts.Shop.Systems
{
    public class ShopSceneSystem : IDisposableService
    {
        [StaticInject]
        static IGameInstance _gameInstance;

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
            GenerateScene();
            // GenerateScene runs first, so the prefab is instantiated before the Entity identity
            // group is read.
            GenerateItems();
        }

        private void GenerateScene()
        {
            var path = $"Shop/{_gameInstance.CurrentCity}/Segment_{_gameInstance.CurrentSegment}/Scene";
            Utilities.ResourcesUtility.Instantiate<Transform>(path);
        }

        private void GenerateItems()
        {
            var count = 0;

            var group = IdentityManager.GetGroup("Entity");

            foreach (var idPair in group)
            {
                foreach (var indexPair in idPair.Value)
                {
                    var identity = indexPair.Value;
                    var shopEntity = CreateEntity(identity);

                    if (shopEntity != null)
                    {
                        // Recommended flags go to the first entities in group order that can be
                        // recommended, up to Consts.Shop.MaxShowRecommended; with a cap of 2 and
                        // three eligible items, the first two are flagged and the third is not.
                        if (count >= Consts.Shop.MaxShowRecommended || !shopEntity.CanBeRecommended())
                        {
                            shopEntity.ShowRecommended = false;
                        }
                        else
                        {
                            shopEntity.ShowRecommended = true;
                            count++;
                        }
                    }
                }
            }
        }

        private ShopEntity CreateEntity(Identity identity)
        {
            var id = identity.Id;
            var shopEntity = identity.GetComponent<ShopEntity>();

            // A missing ShopEntity is logged and returns null, and the caller skips that identity.
            if (shopEntity == null)
            {
                Debug.LogError("Can't get ShopEntity component. Id = " + id);
                return null;
            }

            return shopEntity;
        }
    }
}
