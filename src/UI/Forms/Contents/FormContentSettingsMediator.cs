/*
 * Binds the settings view to the settings, social and data services while the dialog is open. On
 * open it copies stored audio flags, the current language, social profile and a version string
 * into the view, then subscribes to six view events and the social service's logout event. On
 * close it removes exactly those handlers, so repeated opens don't add duplicates. Handlers write
 * toggle state back to settings, refresh the title after a language switch, and request logout
 * through the message router.
 */
using System;
using Contexts.Level.Messages;
using Data;
using I2.Loc;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Analytics;
using Services.Analytics.Definitions;
using Services.Analytics.Parameters;
using Services.Data;
using Services.GameCore;
using Services.Level;
using Services.Social;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Utilities.HSM;

namespace UI.Forms.Contents
{
    public class FormContentSettingsMediator : FormContentMediator<FormDialogSimple, FormContentSettings>
    {
        [StaticInject]
        private static IGameInstance        _gameInstance;
        [StaticInject]
        private static ISettingsDataProvider _settingsDataProvider;
        [StaticInject]
        private static IPlayerSaves         _playerSaves;
        [StaticInject]
        private static ISocialService       _socialService;
        [StaticInject]
        private static IMapDataProvider     _mapDataProvider;
        [StaticInject]
        private static IDataService         _dataService;

        protected override void OnInitialized()
        {
        }

        protected override void OnFormOpen()
        {
            // The title is set through one method so a language change can re-run it and pick up
            // the new translation.
            SetTitle();

            View.MusicEnabled = _settingsDataProvider.IsMusicEnabled;
            View.SoundsEnabled = _settingsDataProvider.IsSoundsEnabled;
            View.SetCurrentLanguage();

            View.ShowSocial = _socialService.IsLoggedIn;
            // Name and avatar are only pushed into the view when the social container is shown.
            if (View.ShowSocial)
            {
                View.SocialName = _socialService.UserName;
                View.SocialAvatar = _socialService.UserAvatar;
            }

            // Produces text like "Version: 1.2, Config: 7", joining the app version and the loaded
            // config version.
            string version = string.Format("Version: {0}, Config: {1}", Application.version, _dataService.ConfigVersion);
            View.VersionText = version;

            View.MusicClickedEvent += View_MusicClickedEvent;
            View.SoundsClickedEvent += View_SoundsClickedEvent;
            View.LanguageChangedEvent += View_LanguageChangedEvent;
            View.SocialLogoutClickedEvent += View_SocialLogoutClickedEvent;
            View.ClearCacheClickedEvent += View_ClearCacheClickedEvent;
            View.CompleteLevelsClickedEvent += View_CompleteLevelsClickedEvent;
            // The service subscription must be removed on close as well, because the static
            // service outlives the form.
            _socialService.LogoutCompleted += SocialService_LogoutCompleted;
        }

        protected override void OnFormClose()
        {
            View.MusicClickedEvent -= View_MusicClickedEvent;
            View.SoundsClickedEvent -= View_SoundsClickedEvent;
            View.LanguageChangedEvent -= View_LanguageChangedEvent;
            View.SocialLogoutClickedEvent -= View_SocialLogoutClickedEvent;
            View.ClearCacheClickedEvent -= View_ClearCacheClickedEvent;
            View.CompleteLevelsClickedEvent -= View_CompleteLevelsClickedEvent;
            _socialService.LogoutCompleted -= SocialService_LogoutCompleted;
        }

        #region View Events Handlers
        private void View_MusicClickedEvent()
        {
            // Reads the toggle after the click, so the stored flag follows whatever state the
            // toggle now shows.
            _settingsDataProvider.IsMusicEnabled = View.MusicEnabled;
        }

        private void View_SoundsClickedEvent()
        {
            _settingsDataProvider.IsSoundsEnabled = View.SoundsEnabled;
        }

        private void View_LanguageChangedEvent()
        {
            SetTitle();
        }

        private void SetTitle()
        {
            Form.SetTitle(ScriptLocalization.SETTINGS);
        }

        private void View_ClearCacheClickedEvent()
        {
        }

        private void View_CompleteLevelsClickedEvent()
        {
        }

        private void View_SocialLogoutClickedEvent()
        {
            // Logout is only requested here; the social block is hidden later, when the service
            // reports LogoutCompleted.
            MessageRouter.Publish(new SocialLogoutMessage());
        }

        private void SocialService_LogoutCompleted()
        {
            View.ShowSocial = false;
        }
        #endregion
    }
}
