using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Components
{
    /// <summary>
    /// One reward of the win dialog: its icon and amount.
    /// </summary>
    public class UILevelRewardItem : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private TMP_Text _valueText;

        public void Init(string spritePath, int value)
        {
            var icon = Resources.Load<Image>(spritePath);
            _icon.sprite = icon != null ? icon.sprite : null;
            _valueText.text = value.ToString();
        }
    }
}
