/*
 * Both switches read and write the settings object in the player saves on every access, with no
 * copy of their own. Each setter saves first and then raises its event. The lifecycle methods do
 * nothing.
 */
using System;
using Kernel.ServiceLocator;
using Data.PlayerSaves;

namespace Services.Data.Impl
{
    /// <summary>
    /// Music and sound switches kept in the settings save. A change is saved at once and then
    /// reported; setting the value a switch already has does nothing.
    /// </summary>
    [RegisterSingleton(typeof(ISettingsDataProvider))]
    class SettingsDataProvider : ISettingsDataProvider
    {
        /// <summary>
        /// Injected statically; it must be set before any property is used, as every access goes
        /// through its Data.
        /// </summary>
        [StaticInject] static IPlayerSaves _playerSaves;

        /// <summary>
        /// Both events start with a no-op handler, so Invoke works with no subscribers.
        /// </summary>
        public event Action<bool> MusicEnabledChanged   = (a) => {};
        public event Action<bool> SoundsEnabledChanged  = (a) => {};

        /// <summary>
        /// Fetched again on each access, so a replaced Data or Settings object is picked up.
        /// </summary>
        private SettingsData SavesSettingsData { get { return _playerSaves.Data.Settings; } }

        public bool IsMusicEnabled
        {
            get { return SavesSettingsData.MusicEnabled; }
            set
            {
                if (SavesSettingsData.MusicEnabled == value)
                    return;

                SavesSettingsData.MusicEnabled = value;
                // The save happens before the event, so handlers run after the new value is
                // stored.
                _playerSaves.SaveSettings();

                MusicEnabledChanged.Invoke(value);
            }
        }

        public bool IsSoundsEnabled
        {
            get { return SavesSettingsData.SoundsEnabled; }
            set
            {
                if (SavesSettingsData.SoundsEnabled == value)
                    return;

                SavesSettingsData.SoundsEnabled = value;
                _playerSaves.SaveSettings();

                SoundsEnabledChanged.Invoke(value);
            }
        }

        public void Awake()
        {
        }
        public void Destroy()
        {
        }
        public void Reset()
        {
        }
    }
}
