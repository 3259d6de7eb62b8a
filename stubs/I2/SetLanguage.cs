// Stand-in for I2 Localization's SetLanguage component (namespace I2.Loc): a language button's
// choice; applying it makes that language current.
using UnityEngine;

namespace I2.Loc
{
    public class SetLanguage : MonoBehaviour
    {
        [SerializeField] public string _Language;

        public void ApplyLanguage() => LocalizationManager.CurrentLanguage = _Language;
    }
}
