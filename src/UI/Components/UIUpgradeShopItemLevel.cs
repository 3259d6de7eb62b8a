/*
 * Shows one upgrade level through write-only properties: an icon prefab loaded into a container,
 * an optional parameter sprite and a value label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace UI.Components {
	public class UIUpgradeShopItemLevel : MonoBehaviour {
		[SerializeField] private RectTransform _iconContainer;
		[SerializeField] private Image _paramImage;
		[SerializeField] private TMPro.TMP_Text _valueText;

		public string IconPath {
			// Each assignment instantiates another icon under the container.
			set => ResourcesUtility.Instantiate<RectTransform>(value, _iconContainer);
		}

		public Sprite ParamIcon {
			set {
				_paramImage.sprite = value;
				// A null sprite hides the image.
				_paramImage.SetActive(value != null);
			}
		}
		
		public string Value {
			set {
				_valueText.text = value;
				// Null or empty text hides the label.
				_valueText.SetActive(!String.IsNullOrEmpty(value));
			}
		}
	}
}
