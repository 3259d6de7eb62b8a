/*
 * Upgrade dialog view that shows a title and price and hosts at most one comparison widget built
 * from a prefab. Each CreateCompare call destroys the previous widget before instantiating a new
 * one, and disabling the view destroys it too. The upgrade button is exposed as an event for the
 * mediator.
 */
using System;
using Kernel.UI;
using TMPro;
using UnityEngine;
using UI.Components;

namespace UI.Forms.Contents
{
    [RequireComponent(typeof(FormContentUpgradeShopItemMediator))]
    public class FormContentUpgradeShopItem : FormContent
    {
        [SerializeField]
        private TMP_Text            _title;
        [SerializeField]
        private RectTransform       _compareContainer;
        [SerializeField]
        private UIUpgradeShopItemCompare     _ComparePrefab;
        [SerializeField]
        private TMP_Text            _priceText;

        private UIUpgradeShopItemCompare     _compare;

        public string Title { set { _title.text = value; } }
        public int Price    { set { _priceText.text = value.ToString(); } }

        public void CreateCompare(string currentIconPath, string nextIconPath, Sprite paramIcon, string currentValue, string nextValue)
        {
            Clear();

            _compare = Instantiate(_ComparePrefab, _compareContainer);
            _compare.Init(currentIconPath, nextIconPath, paramIcon, currentValue, nextValue);
        }

        /// <summary>
        /// Icon-only comparison: parameter icon and both values are passed as null.
        /// </summary>
        public void CreateCompare(string currentIconPath, string nextIconPath)
        {
            CreateCompare(currentIconPath, nextIconPath, null, null, null);
        }

        public void UpgradeClickedExecute()
        {
            UpgradeClicked();
        }

        #region Events
        public event Action UpgradeClicked = () => { };
        #endregion

        private void OnDisable()
        {
            Clear();
        }

        /// <summary>
        /// Destroy is deferred to the end of the frame; afterwards Unity's null check treats the
        /// field as null, so calling Clear again does nothing.
        /// </summary>
        private void Clear()
        {
            if (_compare != null)
            {
                Destroy(_compare.gameObject);
            }
        }
    }
}
