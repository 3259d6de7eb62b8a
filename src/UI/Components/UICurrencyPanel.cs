using System;
using TMPro;
using UnityEngine;

namespace UI.Components
{
    /// <summary>
    /// A HUD panel showing an amount (gold, passes); clicking it raises Clicked.
    /// </summary>
    public class UICurrencyPanel : MonoBehaviour
    {
        [SerializeField] private TMP_Text _countText;

        public event Action Clicked = () => { };

        public int Count
        {
            set { _countText.text = value.ToString(); }
        }

        public void ClickedExecute()
        {
            Clicked();
        }
    }
}
