using TMPro;
using UnityEngine;

namespace UI.Components
{
    /// <summary>
    /// Shown over a locked lobby item: the number of the level that unlocks it; hidden for -1, an
    /// unknown level.
    /// </summary>
    public class UIUnlockLevel : UIBehaviourElement
    {
        [SerializeField] private TMP_Text _valueText;

        public int Value
        {
            set
            {
                _valueText.text = value.ToString();
                _valueText.SetActive(value > 0);
            }
        }
    }
}
