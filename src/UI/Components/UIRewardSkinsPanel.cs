/*
 * Builds a row of skin tiles for one reward item and lets the player choose one. Init creates a
 * tile for each skin and moves the default skin's tile to the end of both the list and the
 * container. SpreadItems slides the other tiles sideways and then starts each tile's arrow
 * animation. A click selects that tile, deselects the rest and publishes a UseSkinMessage.
 */
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using Kernel.HSM;
using Shared.Data.DataComponents;
using UI.Forms;
using UnityEngine;

namespace UI.Components {
	public class UIRewardSkinsPanel : MonoBehaviour {
		[SerializeField] private RectTransform _itemsContainer;
		[SerializeField] private UIRewardSkinItem _rewardSkinItemPrefab;
        
		private List<UIRewardSkinItem> _skinItems = new List<UIRewardSkinItem>();
		private UIRewardSkinItem _defaultSkinItem;

		public void Init(string itemId, IEnumerable<string> skins, string defaultSkin) {
			foreach (var skin in skins) {
				var skinItem = Instantiate(_rewardSkinItemPrefab, _itemsContainer);
				_skinItems.Add(skinItem);
				// If several skins equal defaultSkin, the last matching tile becomes the default.
				if (skin == defaultSkin) {
					_defaultSkinItem = skinItem;
				}
				skinItem.Init(itemId, skin);
				skinItem.ClickedEvent += SkinItem_ClickedEvent;
			}
			_skinItems.SetAsLast(_defaultSkinItem);
			// As the last sibling, the default tile is drawn on top of the others.
			_defaultSkinItem.transform.SetAsLastSibling();
		}

		public void SpreadItems() {
			for (var i = 0; i < _skinItems.Count; i++) {
				var skinItem = _skinItems[i];
            
				var rectTransform = (RectTransform) skinItem.transform;
				// The default tile stays put, and the others alternate by list index. For example,
				// with width 100, index 0 moves +105 and index 1 moves -105, relative to where
				// each tile is.
				var xChange = (skinItem == _defaultSkinItem) ? 0f : ((i % 2 == 0) ? rectTransform.sizeDelta.x + 5f : - (rectTransform.sizeDelta.x + 5f));
				rectTransform.DOAnchorPosX(xChange, 0.5f).SetRelative().OnComplete(() => {
					skinItem.RunSelectAnim();
				});
			}
		}

		/// <summary>
		/// Every tile's arrow is hidden, including the clicked one's, and only the clicked tile
		/// publishes a message.
		/// </summary>
		private void SkinItem_ClickedEvent(UIRewardSkinItem clickedSkinItem) {
			foreach (var skinItem in _skinItems) {
				if (skinItem == clickedSkinItem) {
					skinItem.Selected = true;
					Kernel.HSM.MessageRouter.Publish(new UseSkinMessage() {
                        IsReward = true,
						ItemId = skinItem.ItemId,
						SkinId = skinItem.SkinId,
					});
				} else {
					skinItem.Selected = false;
				}
				skinItem.ArrowVisible = false;
			}
		}

		/// <summary>
		/// Unsubscribes from and destroys the tiles this panel created.
		/// </summary>
		private void OnDestroy() {
			foreach (var skinItem in _skinItems) {
				skinItem.ClickedEvent -= SkinItem_ClickedEvent;
				Destroy(skinItem.gameObject);
			}
			_skinItems.Clear();
		}
	}
}
