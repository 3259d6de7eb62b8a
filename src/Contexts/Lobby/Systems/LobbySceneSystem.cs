/*
 * Builds and refreshes the lobby's 3D scene. Generate loads the unlock levels, instantiates the
 * current city's scene prefab, then creates a view for every identity in the "Entity" group. Each
 * view goes under the identity's SkinItemView pivot and shows either the used skin or a locked
 * marker. _views keeps each item's identity and spawned view so that ChangeSkin can rebuild one
 * item and animate it.
 */
using System.Collections.Generic;
using Components;
using Components.Constants;
using DG.Tweening;
using Kernel.ServiceLocator;
using Managers;
using Services.Data;
using Services.GameCore;
using UI.Forms;
using UnityEngine;
using Utilities;
using Utilities.Extensions;

namespace Contexts.Lobby.Systems
{
    public class LobbySceneSystem : IDisposableService
    {
        [StaticInject]
        private static IGameInstance _gameInstance;
        [StaticInject]
        private static IEntitiesDataProvider _entitiesDataProvider;
        [StaticInject]
        private static ISkinsService _skinsService;
        [StaticInject]
        private static IMapDataProvider _mapDataProvider;

        /// <summary>
        /// Item id to unlock level index. The map data provider turns this index into the level
        /// number shown on the locked label.
        /// </summary>
        private Dictionary<string, int> _unlockLevels;

        /// <summary>
        /// Keyed by item id; holds the identity for rebuilding and the spawned view for destroying
        /// it.
        /// </summary>
        private Dictionary<string, KeyValuePair<Identity, Transform>> _views = new Dictionary<string, KeyValuePair<Identity, Transform>>();
        private ParticleSystem _changeSkinFx;

        #region IService members

        public void Awake()
        {
            _changeSkinFx = Resources.Load<ParticleSystem>("Fx/ChangeSkin");
        }

        public void Destroy()
        {
        }

        public void Reset()
        {
        }

        #endregion

        #region LobbySceneSystem methods

        public void Generate()
        {
            _unlockLevels = _entitiesDataProvider.GetProductsUnlockLevels(-1);

            Debug.Log("Generate Scene");
            GenerateScene();
            GenerateSkins();
        }

        #endregion

        #region Private methods

        private void GenerateScene()
        {
            ResourcesUtility.Instantiate<Transform>($"Lobby/{_gameInstance.CurrentCity}/Scene");
        }

        private void GenerateSkins()
        {
            var level = _gameInstance.CurrentLevel;
            // Each group entry holds its own collection of identities, and every identity in it
            // gets a view.
            foreach (var idPair in IdentityManager.GetGroup("Entity"))
            {
                foreach (var indexPair in idPair.Value)
                {
                    var identity = indexPair.Value;
                    CreateView(identity);
                }
            }
        }

        private Transform CreateView(Identity identity)
        {
            var itemId = identity.Id;
            // The old view is destroyed and its key removed, so the Add at the end does not throw
            // on a duplicate key.
            if (_views.ContainsKey(itemId))
            {
                UnityEngine.Object.Destroy(_views[itemId].Value.gameObject);
                _views.Remove(itemId);
            }

            var segment = _gameInstance.CurrentSegment;
            var itemView = identity.GetComponent<Contexts.Lobby.Components.SkinItemView>();
            // Identities without a SkinItemView are logged and skipped, and they never enter
            // _views.
            if (itemView == null)
            {
                Debug.LogErrorFormat("SkinItemView not exists at {0}", identity);
                return null;
            }

            var unlocked = _entitiesDataProvider.GetUnlockedProducts(segment).Contains(itemId);
            // Unlocked items show their used skin prefab, while locked ones use the prefab named
            // by the item id itself.
            var skinId = unlocked ? _skinsService.GetUsedSkin(itemId, true) : itemId;
            var viewPath = $"Lobby/{_gameInstance.CurrentCity}/Scene/{skinId}";
            var view = ResourcesUtility.Instantiate<Transform>(viewPath, itemView.Pivot);
            if (view == null)
            {
                Debug.LogErrorFormat("Cant load entity view, Id={0}, PrefabId={1}, Path={2}", itemId, skinId, viewPath);
                return null;
            }

            // An empty Id makes SkinItemView ignore clicks on locked items.
            itemView.Id = unlocked ? itemId : string.Empty;
            if (unlocked)
            {
                itemView.SetUnlocked();
            }
            else if (_unlockLevels.ContainsKey(itemId))
            {
                itemView.SetLocked(_mapDataProvider.GetLevelNumber(segment, _unlockLevels[itemId]));
            }
            else
            {
                itemView.SetLocked(-1);
            }

            // Recorded only after a view was successfully made; identity.Id is the same key as
            // itemId.
            _views.Add(identity.Id, new KeyValuePair<Identity, Transform>(identity, view));
            return view;
        }

        #endregion

        #region Public methods

        public void ChangeSkin(string itemId, string skinId)
        {
            _skinsService.UseSkin(itemId, skinId);
            if (_views.ContainsKey(itemId))
            {
                // CreateView returns null when the view can't be made, and then nothing is
                // animated.
                var view = CreateView(_views[itemId].Key);
                if (view == null)
                    return;
                // The new view starts 0.33 units above its resting local position and eases back
                // down over 0.25 seconds.
                var startPos = view.localPosition;
                view.localPosition += Vector3.up * 0.33f;
                view.DOLocalMove(startPos, 0.25f).SetEase(Ease.OutSine);

                // The effect is spawned at the new view's world position.
                UnityEngine.Object.Instantiate(_changeSkinFx).transform.position = view.position;
            }
        }

        #endregion
    }
}
