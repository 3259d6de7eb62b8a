/*
 * Owns the lobby's root UI and scene lifetime. Awake creates three forms. Start builds the scene
 * and subscribes counters to item-selection and skin-change messages. Enter opens the forms, and
 * exit publishes the counts as a SkinsChangedMessage before closing them. OnDestroy ends the
 * subscriptions and destroys the forms.
 */
using System;
using Contexts.Lobby.Systems;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using UI.Forms;
using UniRx;

namespace Contexts.Lobby.States
{
    public class LobbyRootState
    {
        [StaticInject]
        private static ICommonDataProvider _commonDataProvider;
        [StaticInject]
        private static LobbySceneSystem _sceneSystem;

        private Form _formLobbyUI;
        private Form _formLobbyHUD;
        private Form _formTopMostHUD;

        /// <summary>
        /// Counts SkinItemSelectedMessage and SkinChangedMessage events. They are never reset, so
        /// each exit reports totals since Start.
        /// </summary>
        private int _itemsClick;
        private int _skinsClick;

        /// <summary>
        /// Holds the message subscriptions so OnDestroy can end them all at once.
        /// </summary>
        private CompositeDisposable _disposable;

        public string SelectedSkin { get; private set; }

        #region State members
        
        protected void Awake()
        {
            _disposable = new CompositeDisposable();
            _formLobbyUI = UIManager.CreateForm("LobbyUI", "Elements");
            _formLobbyHUD = UIManager.CreateForm("LobbyHUD");
            _formTopMostHUD = UIManager.CreateForm("TopMostHUD", "TopMost");
        }

        protected void Start()
        {
            // Builds the lobby scene and item views before any selection messages can arrive.
            _sceneSystem.Generate();

            MessageRouter.Subscribe<SkinItemSelectedMessage>(msg => _itemsClick++).AddTo(_disposable);
            MessageRouter.Subscribe<SkinChangedMessage>(msg => _skinsClick++).AddTo(_disposable);
        }

        protected void OnDestroy()
        {
            // Disposed first so that no counter updates run while the forms are being torn down.
            _disposable?.Dispose();

            if (_formLobbyUI != null)
            {
                _formLobbyUI.Destroy();
            }

            if (_formLobbyHUD != null)
            {
                _formLobbyHUD.Destroy();
            }

            if (_formTopMostHUD != null)
            {
                _formTopMostHUD.Destroy();
            }
        }

        protected void OnEnter()
        {
            MessageRouter.Publish(new StartPlaylistMessage() { Playlist = "Map" });
            _formLobbyUI.Open();
            _formLobbyHUD.Open();
            _formTopMostHUD.Open();
        }

        protected void OnExit()
        {
            // Published before the forms close, with the totals accumulated so far.
            MessageRouter.Publish(new SkinsChangedMessage() { ItemsClick = _itemsClick, SkinsClick = _skinsClick });
            if (_formLobbyUI != null)
            {
                _formLobbyUI.Close();
            }

            if (_formLobbyHUD != null)
            {
                _formLobbyHUD.Close();
            }

            if (_formTopMostHUD != null)
            {
                _formTopMostHUD.Close();
            }
        }

        protected void Update()
        {
            _commonDataProvider.Update();
        }
        
        #endregion
    }
}
