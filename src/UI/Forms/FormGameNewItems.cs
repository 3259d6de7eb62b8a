/*
 * Shows the arrival of new scene entities. At Start, the first entity in NewEntities whose data
 * for its current upgrade level has AnimateIfNew set is hidden and replaced by an instantiated
 * show-new-item effect placed at its pivot. When the effect finishes, or at once if no entity
 * qualifies, GameNewItemsCompleteMessage is published. On close, the effect is destroyed and the
 * entity is restored. A ShownNewEntityMessage is then published for every entity, after the
 * factory presentation callback when the animated entity has a FactoryEntity.
 */
using System;
using System.Collections.Generic;
using Contexts.Game;
using Contexts.Game.Components;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using UI.Forms;
using UnityEngine;

namespace UI.Forms
{
    [RequireComponent(typeof(FormGameNewItemsMediator))]
    public class FormGameNewItems : Form
    {
        [StaticInject]
        private static IEntitiesDataProvider _entitiesDataProvider;
        
        [SerializeField]
        private RectTransform _container;
        [SerializeField]
        private Fx.ShowNewItem _showNewItemPrefab;

        private Fx.ShowNewItem _showNewItem;
        private SceneEntity _newEntityAnimate;

        /// <summary>
        /// Starts as an empty list, so Start works even when nothing assigns it;
        /// SendNewEntityMessages sets it to null after publishing.
        /// </summary>
        public List<SceneEntity> NewEntities { get; set; } = new List<SceneEntity>();

        protected override void Start()
        {
            base.Start();
            // Find returns only the first flagged entity, or null, so at most one entity is
            // animated even when several have AnimateIfNew set.
            _newEntityAnimate = NewEntities.Find((i) =>
            {
                var id = i.Identity.Id;
                var level = _entitiesDataProvider.GetEntityUpgradeLevel(id);
                return _entitiesDataProvider.GetEntityUpgradeData(id, level).AnimateIfNew;
            });
            if (_newEntityAnimate != null)
            {
                // Turns off the factory's presentation with force and no callback before the
                // effect takes the entity's place.
                SetUIElementsVisible(_newEntityAnimate, false, null, true);
                _showNewItem = Instantiate(_showNewItemPrefab, _newEntityAnimate.Pivot.position, Quaternion.identity);
                // The effect receives the entity's view together with the pivot's position and
                // rotation, so it can stand in for the entity in place.
                _showNewItem.Init(_newEntityAnimate.View, _newEntityAnimate.Pivot.position, _newEntityAnimate.Pivot.rotation);
                // SetParent keeps the world position, so the effect stays over the entity while it
                // moves under the UI container.
                _showNewItem.transform.SetParent(_container, true);
                _showNewItem.gameObject.SetAsUIObject();
                _showNewItem.Play(() =>
                {
                    PublishCompleteMessage();
                });
                // Zero scale hides the real entity while the effect plays; OnClosed sets it back
                // to one.
                _newEntityAnimate.transform.localScale = Vector3.zero;
            }
            else
            {
                PublishCompleteMessage();
            }
        }

        /// <summary>
        /// Runs the teardown in the reverse order of Start: it removes the effect, restores the
        /// entity, and only then announces the new entities.
        /// </summary>
        public override void OnClosed()
        {
            if (_showNewItem != null)
            {
                Destroy(_showNewItem.gameObject);
            }
            if (_newEntityAnimate != null)
            {
                _newEntityAnimate.transform.localScale = Vector3.one;
                // Messages wait for the factory's presentation callback; without a FactoryEntity,
                // SetUIElementsVisible invokes the callback at once.
                SetUIElementsVisible(_newEntityAnimate, true, SendNewEntityMessages);
            }
            else
            {
                SendNewEntityMessages();
            }
        }

        private void SendNewEntityMessages()
        {
            if (NewEntities != null)
            {
                foreach (var entity in NewEntities)
                {
                    MessageRouter.Publish(new ShownNewEntityMessage { Entity = entity });
                }
                // Clearing the list makes any later call a no-op, so each entity is announced
                // once.
                NewEntities = null;
            }
        }

        /// <summary>
        /// Delegates to FactoryEntity.SetForPresentation when the entity has one; otherwise only
        /// runs the callback, so callers always get it.
        /// </summary>
        private void SetUIElementsVisible(SceneEntity entity, bool isVisible, Action callback = null, bool force = false)
        {
            var factory = entity.GetComponent<FactoryEntity>();
            if (factory != null)
            {
                factory.SetForPresentation(isVisible, callback, force);
            }
            else
            {
                callback?.Invoke();
            }
        }

        private void PublishCompleteMessage()
        {
            MessageRouter.Publish(new GameNewItemsCompleteMessage());
        }
    }
}
