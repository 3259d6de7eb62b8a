using Kernel.ServiceLocator;
using Services.GameCore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Components
{
    /// <summary>
    /// One row of the level start dialog: count, description and icon of a target or condition.
    /// </summary>
    public class UILevelTargetItem : MonoBehaviour
    {
        [StaticInject] private static IGameInstance _gameInstance;

        [SerializeField] private TMP_Text _countText;
        [SerializeField] private TMP_Text _descriptionText;
        [SerializeField] private Image _icon;

        /// <summary>
        /// A null count hides the count. The icon is the level icon of iconKey (a target or
        /// condition type), or for an order the order's own icon of the current segment.
        /// </summary>
        public void Init(string count, string description, string iconKey, bool isOrder)
        {
            _countText.SetActive(count != null);
            _countText.text = count;
            _descriptionText.text = description;

            var path = isOrder
                ? string.Format(Consts.Resources.Game.LevelTargetFormat, _gameInstance.CurrentCity, _gameInstance.CurrentSegment, iconKey)
                : string.Format(Consts.Resources.Common.UiLevelIconsFormat, iconKey);
            var icon = Resources.Load<Image>(path);
            _icon.sprite = icon != null ? icon.sprite : null;
        }
    }
}
