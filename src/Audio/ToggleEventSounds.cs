/*
 * Plays a MasterAudio sound group whenever the sibling Toggle's value changes. Awake caches the
 * Toggle, and OnEnable and OnDisable add and remove the listener, so only changes made while this
 * component is enabled make a sound.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

namespace Audio
{
    [DefaultExecutionOrder(-100)]
    [RequireComponent(typeof(Toggle))]
    public class ToggleEventSounds : MonoBehaviour
    {
        [SoundGroup]
        public string _valueChangedSound;
        
        
        private Toggle _toggle;



        protected void Awake()
        {
            _toggle = GetComponent<Toggle>();
        }
        
        protected void OnEnable()
        {
            _toggle.onValueChanged.AddListener(_toggle_onValueChanged);
        }

        protected void OnDisable()
        {
            if (_toggle != null)
            {
                _toggle.onValueChanged.RemoveListener(_toggle_onValueChanged);
            }
        }



        /// <summary>
        /// The new value is ignored, so switching on and switching off play the same group.
        /// </summary>
        private void _toggle_onValueChanged(bool value)
        {
            if (!string.IsNullOrEmpty(_valueChangedSound))
            {
                MasterAudio.PlaySound(_valueChangedSound);
            }
        }
    }
}
