/*
 * Gold shop view that holds serialized shop item widgets, shows the lives price, and raises
 * purchase events. On enable every item shrinks to zero scale and gets a buy handler; ShowItems
 * then scales them in with a stagger. On disable the tweens are killed and the handlers removed.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using Kernel.UI;
using UI.Components;
using UnityEngine;

namespace UI.Forms.Contents
{
    [RequireComponent(typeof(FormContentShopGoldMediator))]
    public class FormContentShopGold : FormContent
    {
        [SerializeField]
        private List<UIShopItem> _items;
        [SerializeField]
        private AnimationCurve  _itemsAnimCurve;
        [SerializeField]
        private TMPro.TMP_Text  _livesPrice;

        public List<UIShopItem> Items { get { return _items; } }

        public int      LivesPrice          { set { _livesPrice.text = value.ToString(); } }

        private object _tweenTarget = new object();

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps exactly one buy handler per item,
        /// however often the form is toggled.
        /// </summary>
        private void OnEnable()
        {
            foreach (var item in Items)
            {
                item.transform.localScale = Vector3.zero;
                item.BuyClickedEvent += BuyGoldClickedExecute;
            }
        }

        private void OnDisable()
        {
            // complete=false leaves interrupted items at partial scale; the next OnEnable resets
            // them to zero anyway.
            DOTween.Kill(_tweenTarget, false);
            foreach (var item in Items)
            {
                item.BuyClickedEvent -= BuyGoldClickedExecute;
            }
        }

        public void ShowItems()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                // Item i starts after i × 0.033s, so item 3 begins at about 0.1s and reaches full
                // size at about 0.37s; SetUpdate(true) keeps the animation running when time scale
                // is zero.
                Items[i].transform.DOScale(Vector3.one, 0.27f)
                    .SetDelay(i * 0.033f)
                    .SetEase(_itemsAnimCurve)
                    .SetUpdate(true)
                    .SetTarget(_tweenTarget);
            }
        }

        #region Events
        public event Action<string> BuyIAPEvent = _ => { };
        public event Action BuyLivesEvent = () => { };
        #endregion
        #region Buttons Clicked Executes
        /// <summary>
        /// Forwards the item's Id, which the mediator publishes as the IAP product to buy.
        /// </summary>
        public void BuyGoldClickedExecute(UIShopItem item)
        {
            BuyIAPEvent(item.Id);
        }

        public void BuyLivesClickedExecute()
        {
            BuyLivesEvent();
        }
        #endregion
    }
}
