/*
 * Displays an integer in a text label. Setting Value stores it and rewrites the label. Show and
 * Hide only toggle the GameObject and invoke the callback at once, ignoring force.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace UI.Components
{
    using UI.Behaviours;

    public class UICounter: UIBehaviourElement
    {
        /// <summary>
        /// Serialized starting value. The label reflects it only after Value is set.
        /// </summary>
        [SerializeField]
        private int _value;
        [SerializeField]
        private TMP_Text _textLabel;
        
        public override void Show(System.Action callback = null, bool force = false)
        {
            gameObject.SetActive(true);
            callback?.Invoke();
        }
        
        public override void Hide(System.Action callback = null, bool force = false)
        {
            gameObject.SetActive(false);
            callback?.Invoke();
        }
        
        public int Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                UpdateValue();
            }
        }

        protected void UpdateValue()
        {
            if (_textLabel != null)
            {
                _textLabel.text = _value.ToString();
            }
        }
    }
}
