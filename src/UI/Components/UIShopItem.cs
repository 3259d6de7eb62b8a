/*
 * A shop entry with an id and IAP flag set in the inspector; it shows quantity and price text and
 * reports buy clicks through BuyClickedEvent.
 */
using System;
using DG.Tweening;
using Sirenix.OdinInspector;
using Stores.Model;
using Stores.Model.Environments;
using TMPro;
using UI.Forms;
using UnityEngine;

namespace UI.Components {
	public class UIShopItem : MonoBehaviour {
		[SerializeField] private string _id;
		[SerializeField] private bool _isIAP;
		[SerializeField] private TMP_Text _quantityText;
		[SerializeField] private TMP_Text _priceText;
	    
		public event Action<UIShopItem> BuyClickedEvent = (a) => {};

		private int _quantity;
	    
		public string Id => _id;
		public bool IsIAP => _isIAP;

		public int Quantity {
			get { return _quantity; }
			set {
				_quantity = value;
				// Each assignment refreshes the label; a quantity of 5 shows X5.
				_quantityText.text = "X" + _quantity;
			}
		}

		/// <summary>
		/// Price lives only in the label, so reading it returns the text last shown.
		/// </summary>
		public string Price {
			get => _priceText.text;
			set => _priceText.text = value;
		}

		public void BuyClickedExecute() {
			BuyClickedEvent?.Invoke(this);
		}
	}
}
