/*
 * Lists the skins of one item and tracks which skin is selected. OnOpen takes the item id and the
 * current skin from exactly two string arguments. Init reads those values, so OnOpen must set them
 * first; it rebuilds the item views and marks the one matching SelectedSkin. A click moves the
 * selection to the clicked item and raises SkinButtonClicked with that item's ids.
 */
using System;
using System.Collections.Generic;
using Contexts.Lobby;
using Kernel.HSM;
using Kernel.UI;
using Scripts.UI.Components;
using Services.Data;
using UnityEngine;

namespace UI.Forms
{
    [RequireComponent(typeof(FormSelectSkinMediator))]
    public class FormSelectSkin : Form
    {
        [SerializeField]
        private UISkinItem _skinItemPrefab;
        [SerializeField]
        private Transform _itemsContainer;

        private List<UISkinItem> _items = new List<UISkinItem>();
        private UISkinItem _selectedItem;

        public string ItemId { get; private set; }
        public string SelectedSkin { get; private set; }

        public event Action<string, string> SkinButtonClicked;

        public override void OnOpen(params object[] args)
        {
            // Any other argument count or types leave ItemId and SelectedSkin as they were.
            if (args.Length == 2 && args[0] is string && args[1] is string)
            {
                ItemId = args[0] as string;
                SelectedSkin = args[1] as string;
            }
        }

        public void Init(List<string> skins)
        {
            // Destroys the views from an earlier Init so the list reflects only the given skins.
            foreach (var item in _items)
            {
                Destroy(item.gameObject);
            }
            _items.Clear();
            _selectedItem = null;

            foreach (var skin in skins)
            {
                var item = Instantiate(_skinItemPrefab, Vector3.zero, Quaternion.identity, _itemsContainer);
                item.Setup(ItemId, skin);
                // If the list holds the same skin twice, both views show as selected, but only the
                // last one is tracked in _selectedItem.
                if (SelectedSkin == skin)
                {
                    _selectedItem = item;
                }
                item.Selected = SelectedSkin == skin;
                _items.Add(item);
            }
        }

        public void SkinButtonClickedExecute(UISkinItem item)
        {
            // No item is selected yet when none matched SelectedSkin during Init.
            if (_selectedItem != null)
                _selectedItem.Selected = false;
            _selectedItem = item;
            _selectedItem.Selected = true;
            // Reports the clicked item's own ItemId and SkinId, which Setup gave it from the
            // form's ItemId.
            SkinButtonClicked?.Invoke(item.ItemId, item.SkinId);
        }
    }
}
