/*
 * Plays a MasterAudio sound group whenever the sibling Button is clicked. Awake caches the Button,
 * OnEnable subscribes the click handler and OnDisable unsubscribes it, so clicks make a sound only
 * while this component is enabled.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

namespace Audio
{
    [DefaultExecutionOrder(-100)]
    [RequireComponent(typeof(Button))]
    public class ButtonEventSounds : MonoBehaviour
    {
        [SoundGroup]
        public string _clickSound;
        
        
        private Button _button;



        protected void Awake()
        {
            _button = GetComponent<Button>();
        }
        
        protected void OnEnable()
        {
            _button.onClick.AddListener(_button_onClick);
        }

        protected void OnDisable()
        {
            if (_button != null)
            {
                _button.onClick.RemoveListener(_button_onClick);
            }
        }



        private void _button_onClick()
        {
            // An unset sound group field leaves clicks silent instead of calling PlaySound.
            if (!string.IsNullOrEmpty(_clickSound))
            {
                MasterAudio.PlaySound(_clickSound);
            }
        }
    }
}
