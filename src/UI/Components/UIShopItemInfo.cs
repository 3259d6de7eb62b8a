using TMPro;
using UnityEngine;

namespace UI.Components
{
    /// <summary>
    /// Shown over a shop item: the price of its next upgrade, or a lock while it cannot be
    /// bought, and a mark on a recommended item.
    /// </summary>
    public class UIShopItemInfo : UIBehaviourElement
    {
        [SerializeField] private TMP_Text _priceText;
        [SerializeField] private GameObject _lockedIcon;
        [SerializeField] private GameObject _recommendedIcon;

        public bool Recommended { set { _recommendedIcon.SetActive(value); } }

        public bool Locked
        {
            set
            {
                _lockedIcon.SetActive(value);
                _priceText.SetActive(!value);
            }
        }

        public int Price { set { _priceText.text = value.ToString(); } }
    }
}
