using Components;
using TMPro;
using UnityEngine;

namespace UI.Components
{
    /// <summary>
    /// Shown over a closed map shop: the passes collected and the passes the shop needs. Its
    /// identities are grouped by shop number ("UI_MapShopInfo_2" for shop 2) for the tutorials.
    /// </summary>
    public class UIMapShopInfo : UIBehaviourElement
    {
        [SerializeField] private TMP_Text _passesText;
        [SerializeField] private Identity[] _identities;

        public void Init(int shopNumber, int currentPasses, int requiredPasses)
        {
            _passesText.text = $"{currentPasses}/{requiredPasses}";
            foreach (var identity in _identities)
                identity.Group = "UI_MapShopInfo_" + shopNumber;
        }
    }
}
