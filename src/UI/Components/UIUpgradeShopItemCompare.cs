/*
 * Fills a side-by-side view of an upgrade's current and next level, giving each level its own icon
 * path and value while both share one parameter icon.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace UI.Components {
	public class UIUpgradeShopItemCompare : MonoBehaviour {
		[SerializeField] private UIUpgradeShopItemLevel _currentLevel;
		[SerializeField] private UIUpgradeShopItemLevel _nextLevel;
		
		public void Init(string currentIconPath, string nextIconPath, Sprite paramIcon, string currentValue, string nextValue) {
			_currentLevel.IconPath = currentIconPath;
			_currentLevel.ParamIcon = paramIcon;
			_currentLevel.Value = currentValue;
			
			_nextLevel.IconPath = nextIconPath;
			_nextLevel.ParamIcon = paramIcon;
			_nextLevel.Value = nextValue;
		}
	}
}
