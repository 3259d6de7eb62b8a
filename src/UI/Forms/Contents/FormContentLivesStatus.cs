/*
 * View for the no-energy dialog: the mediator sets the buy button's interactable state, the
 * restore text and the price through properties, and BuyClickedExecute raises BuyClickedEvent.
 * Price is write-only and is shown as its integer string.
 */
using System;
using TMPro;
using Kernel.UI;
using Kernel.ServiceLocator;
using Utilities;
using UnityEngine;
using I2.Loc;
using UI.Messages;
using Services.Data;
using UI.Behaviours;
using Kernel.HSM;

namespace UI.Forms.Contents
{
    [RequireComponent(typeof(FormContentLivesStatusMediator))]
    public class FormContentLivesStatus : FormContent
    {
        [SerializeField] private UnityEngine.UI.Button _buyButton = null;
        [SerializeField] private TMP_Text _restoreText = null;
        [SerializeField] private TMP_Text _priceText = null;

        public event Action BuyClickedEvent = () => { };

        public bool CanBuy { get => _buyButton.interactable; set => _buyButton.interactable = value; }
        public string RestoreText { get => _restoreText.text; set => _restoreText.text = value; }
        public int Price { set => _priceText.text = value.ToString(); }

        public void BuyClickedExecute()
        {
            BuyClickedEvent();
        }
    }
}
