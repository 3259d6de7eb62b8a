/*
 * Boots the application kernel as a coroutine. It sets runtime flags, schedules a come-back
 * notification and configures default JSON serialization. It then registers and injects services
 * found by reflection, and loads data, saves, purchases and social login before waiting for the
 * data service to report loaded. The static fields marked for injection are found once in the main
 * game assembly and kept in AssemblyFields, so later scene contexts can inject them again. After
 * setup the component keeps audio muting in step with the settings provider and reacts to playlist
 * messages. Its subscriptions are held in a disposable group and released in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.SimpleAndroidNotifications;
using DarkTonic.MasterAudio;
using I2.Loc;
using Kernel.Core;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Services.Analytics;
using Services.Analytics.Impl;
using Services.Data;
using Services.GameCore;
using Services.IAP;
using Services.Social;
using Types;
using UI.Behaviours;
using UI.Forms;
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Contexts
{
    /// <summary>
    /// Configuring kernel, loading static data
    /// </summary>
    public class KernelConfiguration : MonoBehaviour, IKernelConfiguration
    {
        /// <summary>
        /// These static fields are filled by Locator.InjectStaticFields inside Configure, so they
        /// stay null until that call and nothing before it may use them.
        /// </summary>
        [StaticInject]
        private static ISettingsDataProvider _settingsDataProvider;

        [StaticInject]
        private static IDataService _dataService;

        [StaticInject]
        private static IGameInstance _gameInstance;

        [StaticInject]
        private static IPlayerSaves _playerSaves;

        [StaticInject]
        private static IIAPService _iapService;

        [StaticInject]
        private static IAnalytics _analytics;

        [StaticInject]
        private static ISocialService _socialService;

        [StaticInject]
        private static INetworkService _networkService;

        /// <summary>
        /// Created in Configure, then disposed and nulled in OnDestroy.
        /// </summary>
        private Contexts.Shared.SharedAnalyticsHandler _analyticsHandler;
        /// <summary>
        /// Name of the playlist last started, compared in StartPlaylistMessageHandler so that
        /// asking for the same playlist again does not restart it. It starts null, so the first
        /// request always starts a playlist.
        /// </summary>
        private string _currentPlaylist;

        private CompositeDisposable _disposable;

        /// <summary>
        /// Static fields carrying the injection attribute in the scanned assembly, set once in
        /// Configure and reused by LocalSceneContext.PrepareContext. It is null until Configure
        /// runs.
        /// </summary>
        public static IEnumerable<FieldInfo> AssemblyFields { get; private set; }

        public IEnumerator Configure()
        {
            // True on device builds and false in the editor, so only device builds keep running
            // when the app loses focus.
            Application.runInBackground = !Application.isEditor;

            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            HoldNotification();

            // Every JsonConvert call made without explicit settings writes indented JSON and
            // writes enums as their names rather than numbers.
            JsonConvert.DefaultSettings = () => new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                Converters = {new StringEnumConverter()},
            };

            // IAnalytics is bound to CustomAnalyticsService explicitly, ahead of the assembly-wide
            // registration below.
            Locator.RegisterSingleton<IAnalytics, CustomAnalyticsService>();

            // Only the assembly named "Assembly-CSharp" is passed to the locator, so types in
            // other assemblies are not scanned by the calls below.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(x => x.GetName().Name == "Assembly-CSharp").ToArray();
            
            AssemblyFields = Locator.FindStaticFields(assemblies);

            // The order matters: fields are found first, singletons are registered, and only then
            // are the fields injected, so the static fields used from _analytics.Init onward are
            // set.
            Locator.RegisterSingletons(assemblies);
            
            Locator.InjectStaticFields(AssemblyFields);

            Locator.ExecuteServices();

            UIManager.Initialize();

            _analytics.Init();

            // Published before CurrentContext is updated, so From carries the previous context.
            MessageRouter.Publish(new ContextChangedMessage
            {
                Current = ContextId.Kernel.ToString(),
                From = _gameInstance.CurrentContext.ToString()
            });

            _gameInstance.CurrentContext = ContextId.Kernel;

            _dataService.LoadData();

            // Common data and settings load before the city, which is picked by
            // _gameInstance.CurrentCity.
            _playerSaves.LoadCommon();
            _playerSaves.LoadSettings();
            _playerSaves.LoadCity(_gameInstance.CurrentCity);
            
            _iapService.Init();

            // The callback authenticates with the network service only when the social service
            // reports a logged-in user after its init.
            _socialService.Init(() =>
            {
                if(_socialService.IsLoggedIn)
                    _networkService.Auth(_socialService.UserToken);
            });
            

            _disposable = new CompositeDisposable();

            _analyticsHandler = new Shared.SharedAnalyticsHandler();
            
            // Both handlers are called once with the current values, so MasterAudio's mute state
            // matches the settings before any change event arrives. The event subscriptions
            // follow.
            SettingsDataProvider_MusicEnabledChanged(_settingsDataProvider.IsMusicEnabled);
            SettingsDataProvider_SoundsEnabledChanged(_settingsDataProvider.IsSoundsEnabled);

            _settingsDataProvider.MusicEnabledChanged += SettingsDataProvider_MusicEnabledChanged;
            _settingsDataProvider.SoundsEnabledChanged += SettingsDataProvider_SoundsEnabledChanged;


            MessageRouter.Subscribe<StartPlaylistMessage>(StartPlaylistMessageHandler)
                .AddTo(_disposable);

            MessageRouter.Subscribe<SetupPlaylistMessage>(SetupPlaylistMessageHandler)
                .AddTo(_disposable);
            
            // waiting data loading
            yield return new WaitUntil(() => _dataService.IsLoaded);
        }

        /// <summary>
        /// Forwards Unity's pause and resume to subscribers as a message.
        /// </summary>
        protected void OnApplicationPause(bool pause)
        {
            MessageRouter.Publish(new ApplicationPauseMessage {PauseState = pause});
        }

        protected void OnApplicationQuit()
        {
        }

        /// <summary>
        /// Releases the message subscriptions, the analytics handler and the settings event
        /// handlers. The null checks cover a destroy that happens before Configure has set them.
        /// </summary>
        protected void OnDestroy()
        {
            _disposable?.Dispose();

            if(_analyticsHandler != null)
            {
                _analyticsHandler.Dispose();
                _analyticsHandler = null;
            }

            if(_settingsDataProvider != null)
            {
                _settingsDataProvider.MusicEnabledChanged -= SettingsDataProvider_MusicEnabledChanged;
                _settingsDataProvider.SoundsEnabledChanged -= SettingsDataProvider_SoundsEnabledChanged;
            }
        }

        private void SettingsDataProvider_MusicEnabledChanged(bool isMusicEnabled)
        {
            // Music off mutes the playlists; the sounds setting below drives the mixer mute in the
            // same inverted way.
            MasterAudio.PlaylistsMuted = !isMusicEnabled;
        }

        private void SettingsDataProvider_SoundsEnabledChanged(bool isSoundsEnabled)
        {
            MasterAudio.MixerMuted = !isSoundsEnabled;
        }

        /// <summary>
        /// A request for the playlist already playing is ignored. Playlists are unmuted only while
        /// music is enabled, so starting a different playlist clears a mute set by
        /// SetupPlaylistMessage.
        /// </summary>
        private void StartPlaylistMessageHandler(StartPlaylistMessage message)
        {
            if(message.Playlist != _currentPlaylist)
            {
                if(_settingsDataProvider.IsMusicEnabled)
                    MasterAudio.UnmuteAllPlaylists();

                MasterAudio.StartPlaylist(message.Playlist);
                _currentPlaylist = message.Playlist;
            }
        }

        /// <summary>
        /// A mute or unmute request is applied only while music is enabled; with music off the
        /// playlists stay muted by the setting.
        /// </summary>
        private void SetupPlaylistMessageHandler(SetupPlaylistMessage message)
        {
            if(_settingsDataProvider.IsMusicEnabled)
            {
                if(message.Mute)
                    MasterAudio.MuteAllPlaylists();
                else
                    MasterAudio.UnmuteAllPlaylists();
            }
        }

        /// <summary>
        /// Cancels all pending notifications and then schedules one come-back notification, so each
        /// launch restarts the reminder's delay from now. The Id is a random int from 0 up to, but
        /// not including, Int32.MaxValue.
        /// </summary>
        private void HoldNotification()
        {
            var notificationParams = new NotificationParams
            {
                Id = Random.Range(0, Int32.MaxValue),
                Delay = TimeSpan.FromMinutes(Consts.Common.ComeBackNotificationDelay), // 24 часа
                Title = ScriptLocalization.COME_BACK_NOTIFICATION_TITLE,
                Message = ScriptLocalization.COME_BACK_NOTIFICATION_TEXT,
                Ticker = ScriptLocalization.COME_BACK_NOTIFICATION_TEXT,
                Sound = true,
                Vibrate = true,
                Light = true,
                SmallIcon = NotificationIcon.Star,
                SmallIconColor = new Color(0.5f, 0.5f, 0.5f),
                LargeIcon = "app_icon",
            };

            NotificationManager.CancelAll();
            NotificationManager.SendCustom(notificationParams);
        }
    }
}
