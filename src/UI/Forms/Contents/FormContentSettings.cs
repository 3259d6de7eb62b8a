/*
 * Settings dialog view that shows toggles for music, sounds and language, optional social profile
 * info, version text, and a cheats panel hidden on start. It turns UI actions into parameterless
 * events for its mediator and reads or writes its widgets through properties. The language toggles
 * come from a serialized list of pairs, each linking a Toggle to the SetLanguage component that
 * applies its language.
 */
using System;
using System.Linq;
using I2.Loc;
using Kernel.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace UI.Forms.Contents
{
    /// <summary>
    /// Serializable wrapper that lets the Inspector edit toggle–language pairs as an array.
    /// </summary>
    [Serializable]
    internal class ToggleSetLangPair : KeyValuePairClass<Toggle, SetLanguage>
    {
    }

    [RequireComponent(typeof(FormContentSettingsMediator))]
    public class FormContentSettings : FormContent
    {
        [SerializeField]
        private TMP_Text            _versionText;
        [SerializeField]
        private Toggle              _musicToggle;
        [SerializeField]
        private Toggle              _soundsToggle;
        [SerializeField]
        private ToggleSetLangPair[] _togglesSetLangs;
        [SerializeField]
        private RectTransform       _socialContainer;
        [SerializeField]
        private Image               _socialAvatarImage;
        [SerializeField]
        private TMP_Text            _socialNameText;
        [SerializeField]
        private Transform           _cheatsPanel;

        #region MonoBehaviour
        protected void Start()
        {
            _cheatsPanel.SetActive(false);
        }
        #endregion

        public string VersionText
        {
            set { _versionText.text = value; }
        }

        public bool MusicEnabled
        {
            get { return _musicToggle.isOn; }
            set { _musicToggle.isOn = value; }
        }

        public bool SoundsEnabled
        {
            get { return _soundsToggle.isOn; }
            set { _soundsToggle.isOn = value; }
        }

        /// <summary>
        /// Turns on only the toggle whose language matches the current one and switches every other
        /// toggle off.
        /// </summary>
        public void SetCurrentLanguage()
        {
            foreach (ToggleSetLangPair langToggle in _togglesSetLangs)
                langToggle.Key.isOn = langToggle.Value._Language == LocalizationManager.CurrentLanguage;
        }

        public bool ShowSocial
        {
            // Reads activeSelf, so the value reflects the container's own flag even if a parent is
            // inactive.
            get { return _socialContainer.gameObject.activeSelf; }
            set { _socialContainer.SetActive(value); }
        }

        public string SocialName
        {
            get { return _socialNameText.text; }
            set { _socialNameText.text = value; }
        }

        public Texture2D SocialAvatar
        {
            get { return _socialAvatarImage.sprite == null ? null : _socialAvatarImage.sprite.texture; }
            // A null texture clears the image; otherwise the sprite covers the whole texture with
            // a centred pivot, e.g. a 128×128 avatar gives Rect(0,0,128,128).
            set
            {
                Sprite sprite = value == null ? null 
                    : Sprite.Create(value, new Rect(0, 0, value.width, value.height), new Vector2(0.5f, 0.5f));
                _socialAvatarImage.sprite = sprite;
            }
        }

        #region Events
        /// <summary>
        /// Each event starts with an empty handler, so invoking it never needs a null check even
        /// with no subscribers.
        /// </summary>
        public event Action MusicClickedEvent = () => { };
        public event Action SoundsClickedEvent = () => { };
        public event Action LanguageChangedEvent = () => { };
        public event Action SocialLogoutClickedEvent = () => { };
        public event Action ClearCacheClickedEvent = () => {};
        public event Action CompleteLevelsClickedEvent = () => { };
        #endregion
        #region Buttons Clicked Executes
        public void MusicClickedExecute()
        {
            MusicClickedEvent();
        }
        
        public void SoundsClickedExecute()
        {
            SoundsClickedEvent();
        }

        /// <summary>
        /// A toggle that is unknown or was just switched off is ignored, so when the selection
        /// moves, only the newly enabled toggle applies its language and raises the event.
        /// </summary>
        public void LangToggleValueChangedExecute(Toggle langToggle)
        {
            ToggleSetLangPair langPair = _togglesSetLangs.FirstOrDefault(i => i.Key == langToggle);
            if (langPair !=null && langPair.Key.isOn)
            {
                langPair.Value.ApplyLanguage();
                LanguageChangedEvent();
            }
        }

        public void SocialLogoutClickedExecute()
        {
            SocialLogoutClickedEvent();
        }

        public void ClearCacheClickedExecute()
        {
            ClearCacheClickedEvent();
        }

        public void CompleteLevelsClickedExecute()
        {
            CompleteLevelsClickedEvent();
        }
        #endregion
    }
}
