/*
 * Bonus label item that exposes its text and CanvasGroup and stamps one index onto its own
 * Identity and onto every Identity found in its children.
 */
using Components;
using TMPro;
using UnityEngine;

namespace UI.Components
{
    public class UIBonusItem : MonoBehaviour
    {
        [SerializeField]
        private Identity            _identity;
        [SerializeField]
        private TMP_Text            _label;
        [SerializeField]
        private CanvasGroup         _canvas;

        public TMP_Text Label           { get { return _label; } }
        public CanvasGroup Canvas       { get { return _canvas; } }

        /// <summary>
        /// The same index goes to the root and child identities, so all parts of one spawned item
        /// share the number UIBonus assigned.
        /// </summary>
        public void Init(int index)
        {
            _identity.Index = index;

            foreach (var identity in this.GetComponentsOnlyInChildren<Identity>(false))
            {
                identity.Index = index;
            }
        }
    }
}
