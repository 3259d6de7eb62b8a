namespace UI.Components
{
    using System.Collections.Generic;
    using Services.Data;
    using Services.GameCore;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using Utilities;

    /// <summary>
    /// A station's pop-up choice of products: one icon per product, from
    /// "Game/{city}/Segment_{n}/Selector/{skin}". A press on an icon answers its product id; a
    /// press anywhere else answers null (dismissed).
    /// </summary>
    public class UISelector : UIBehaviourElement, IPointerDownHandler
    {
        [Kernel.ServiceLocator.StaticInject]
        private static IGameInstance _gameInstance;

        [Kernel.ServiceLocator.StaticInject]
        private static ISkinsService _skinsService;

        [SerializeField]
        private Transform _itemsContainer;

        private Dictionary<GameObject, string> _items = new Dictionary<GameObject, string>();
        private System.Action<string> _onResult;

        public void Init(string entityId, List<string> productIds, System.Action<string> onResult)
        {
            // A pooled selector keeps the icons of its last station, so they are removed first.
            _itemsContainer.DestroyChildren();
            _items.Clear();
            _onResult = onResult;

            foreach (var productId in productIds)
            {
                var item = ResourcesUtility.Instantiate<RectTransform>(string.Format(Consts.Resources.Game.SelectorFormat,
                    _gameInstance.CurrentCity, _gameInstance.CurrentSegment, _skinsService.GetUsedSkin(productId)), _itemsContainer);
                if (item != null)
                {
                    _items[item.gameObject] = productId;
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // The pressed object may be a part of an icon, so its parents are searched too.
            string productId = null;
            for (var target = eventData.pointerCurrentRaycast.gameObject != null ? eventData.pointerCurrentRaycast.gameObject.transform : null;
                 target != null && productId == null; target = target.parent)
            {
                _items.TryGetValue(target.gameObject, out productId);
            }

            _onResult?.Invoke(productId);
        }
    }
}
