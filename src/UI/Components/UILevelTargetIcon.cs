using Kernel.ServiceLocator;
using Services.GameCore;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Components
{
    /// <summary>
    /// The icon of a level target, condition or lose condition.
    /// </summary>
    public class UILevelTargetIcon : MonoBehaviour
    {
        [StaticInject] private static IGameInstance _gameInstance;

        [SerializeField] private Image _icon;

        /// <summary>
        /// The level icon of iconKey (a target or condition type), or for an order the order's own
        /// icon of the current segment.
        /// </summary>
        public void Init(string iconKey, bool isOrder = false)
        {
            var path = isOrder
                ? string.Format(Consts.Resources.Game.LevelTargetFormat, _gameInstance.CurrentCity, _gameInstance.CurrentSegment, iconKey)
                : string.Format(Consts.Resources.Common.UiLevelIconsFormat, iconKey);
            var icon = Resources.Load<Image>(path);
            _icon.sprite = icon != null ? icon.sprite : null;
        }
    }
}
