/*
 * Keeps game-wide state for other services: a random session id created in Awake, a pause value
 * that sets Unity's time scale, a flag disabling the current build kept in the common player save,
 * and the current city, segment and level kept in PlayerPrefs. SessionId stays null until Awake
 * runs, and NetworkService puts it into every request URL and signature.
 */
using Kernel.ServiceLocator;
using Services.Data;
using Services.GameCore.Prefabs;
using UnityEngine;
using Data.PlayerSaves;
using Services.Logger;
using Services.Reader;
using UniRx;
using Services.UI;
using Data;
using Data.Reader;
using Services.GameState.Impl;
using Services.Social;
using Services.Data.Saves;
using UI.NavigationPanel;
using Types;
using Utilities;

namespace Services.GameCore
{
	[RegisterSingleton(typeof(IGameInstance))]
	public class GameInstance : IGameInstance
	{
        private const string CurrentCityKey = "CurrentCity";
        private const string CurrentSegmentKey = "CurrentSegment";
        private const string CurrentLevelKey = "CurrentLevel";

        [StaticInject] private static IPlayerSaves _playerSaves;

        private int _smartPause;

        public CommonData SavesCommonData => _playerSaves.Data.Common;

        public void Awake()
        {
            // MD5 of a random string, so each app run gets a fresh opaque id.
            SessionId = StringExtensions.GetMD5Hash(Utilities.RandomUtility.RandomString());
        }

        public void Destroy()
        {
        }

        public void Reset()
        {
            SmartPause = 0;
        }

        public bool VersionEnabled
        {
            get
            {
                // Disabled only when a recorded version exists and equals the running build, so a
                // build with a different Application.version is enabled again.
                return string.IsNullOrEmpty(SavesCommonData.DisabledGameVersion) || Application.version != SavesCommonData.DisabledGameVersion;
            }
            set
            {
                // true clears the record and false stores the current build; the common save is
                // written at once.
                SavesCommonData.DisabledGameVersion = value ? null : Application.version;
                _playerSaves.SaveCommon();
            }
        }

        public string SessionId { get; private set; }

        public int SmartPause
        {
            get { return _smartPause; }
            set
            {
                // Negative values are stored as 0. Any value of 1 or more gives time scale 0 and 0
                // gives 1, e.g. 3 freezes scaled time while -2 stores 0 and restores normal speed.
                _smartPause = Mathf.Max(value, 0);
                Time.timeScale = 1f - Mathf.Clamp01(_smartPause);
            }
        }

        public bool CloudSavesRejected { get; set; }

        public ContextId CurrentContext { get; set; }

        public string CurrentCity
        {
            get
            {
                // Kept in PlayerPrefs, per device and apart from the player save; a fixed city
                // name is returned until one is set, and segment and level default to 0.
                return PlayerPrefs.GetString(CurrentCityKey, "Paris");
            }
            set
            {
                PlayerPrefs.SetString(CurrentCityKey, value);
            }
        }

        public int CurrentSegment
        {
            get
            {
                return PlayerPrefs.GetInt(CurrentSegmentKey, 0);
            }
            set
            {
                PlayerPrefs.SetInt(CurrentSegmentKey, value);
            }
        }

        public int CurrentLevel
        {
            get
            {
                return PlayerPrefs.GetInt(CurrentLevelKey, 0);
            }
            set
            {
                PlayerPrefs.SetInt(CurrentLevelKey, value);
            }
        }

        public int CurrentGameAttempt { get; set; }
    }
}
