/*
 * Top-of-screen HUD view with status, lives, gold and passes panels and a set of navigation
 * buttons, whose visibility is switched per game context from an inspector-configured table. Awake
 * creates the three panel instances from prefabs under their parent slots. SetContext then looks
 * up the row for a context and toggles each element from it. The public Execute methods raise
 * plain C# events that the required FormTopMostHUDMediator subscribes to, and that mediator also
 * pushes values into the panels exposed here.
 */
using DG.Tweening;
using Kernel.UI;
using System;
using System.Collections.Generic;
using UI.Components;
using UI.Views;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Forms
{
    [RequireComponent(typeof(FormTopMostHUDMediator))]
    public class FormTopMostHUD : Form
    {
        /// <summary>
        /// One inspector row holding the context it applies to and a visibility flag for each HUD
        /// element; the values come only from serialization, and the properties are read-only.
        /// </summary>
        [Serializable]
        public class ContextVisibilityData
        {
            [SerializeField]
            private Types.ContextId _context;

            [SerializeField]
            private bool _showStatusPanel;

            [SerializeField]
            private bool _showLivesPanel;

            [SerializeField]
            private bool _showPassesPanel;

            [SerializeField]
            private bool _showLivesPanelTimer;

            [SerializeField]
            private bool _showPlainMapButton;

            [SerializeField]
            private bool _showLoginButton;

            [SerializeField]
            private bool _showHomeButton;

            [SerializeField]
            private bool _showShopButton;

            [SerializeField]
            private bool _showShopGoldButton;

            [SerializeField]
            private bool _showSettingsButton;

            public Types.ContextId Context { get { return _context; } }

            public bool ShowStatusPanel { get { return _showStatusPanel; } }

            public bool ShowLivesPanel { get { return _showLivesPanel; } }

            public bool ShowLivesPanelTimer { get { return _showLivesPanelTimer; } }

            public bool ShowPassesPanel { get { return _showPassesPanel; } }

            public bool ShowPlainMapButton { get { return _showPlainMapButton; } }

            public bool ShowLoginButton { get { return _showLoginButton; } }

            public bool ShowHomeButton { get { return _showHomeButton; } }

            public bool ShowShopButton { get { return _showShopButton; } }

            public bool ShowShopGoldButton { get { return _showShopGoldButton; } }

            public bool ShowSettingsButton { get { return _showSettingsButton; } }
        }

        /// <summary>
        /// Searched by SetContext; the first row whose context matches wins, so a later duplicate
        /// row for the same context has no effect.
        /// </summary>
        [SerializeField]
        private List<ContextVisibilityData> _contextVisibility;

        [SerializeField]
        private RectTransform _statusPanel;

        [SerializeField]
        private RectTransform _livesPanelParent;

        [SerializeField]
        private UILivesPanel _livesPanelPrefab;

        [SerializeField]
        private RectTransform _goldPanelParent;

        [SerializeField]
        private UICurrencyPanel _goldPanelPrefab;

        [SerializeField]
        private RectTransform _passesPanelParent;

        [SerializeField]
        private UICurrencyPanel _passesPanelPrefab;

        [SerializeField]
        private Button _socialLoginButton;

        [SerializeField]
        private Button _shopButton;

        [SerializeField]
        private Button _homeButton;

        [SerializeField]
        private Button _shopGoldButton;

        [SerializeField]
        private Button _settingsButton;

        [SerializeField]
        private Button _plainMapButton;

        /// <summary>
        /// Each event starts with an empty handler, so the Execute methods can invoke it without a
        /// null check even when nothing is subscribed.
        /// </summary>
        public event Action OpenShopGoldClicked = () => { };

        public event Action OpenSettingsClicked = () => { };

        public event Action OpenLobbyClicked = () => { };

        public event Action SocialLoginClicked = () => { };

        public event Action OpenShopClicked = () => { };

        public event Action OpenHomeClicked = () => { };

        public event Action OpenPlainMapClicked = () => { };

        /// <summary>
        /// Created in Awake and null until then; the mediator dereferences these when the form
        /// opens.
        /// </summary>
        public UICurrencyPanel GoldPanel { get; private set; }

        public UILivesPanel LivesPanel { get; private set; }

        public UICurrencyPanel PassesPanel { get; private set; }

        public bool ShowLoginButton
        {
            // Reads the button's own active flag (activeSelf), not whether it is actually visible
            // in the hierarchy.
            get { return _socialLoginButton.gameObject.activeSelf; }
            set { _socialLoginButton.SetActive(value); }
        }

        protected override void Awake()
        {
            base.Awake();

            // The instances are parented to their slots; the prefab references themselves are
            // never shown or changed.
            LivesPanel = Instantiate(_livesPanelPrefab, _livesPanelParent);
            GoldPanel = Instantiate(_goldPanelPrefab, _goldPanelParent);
            PassesPanel = Instantiate(_passesPanelPrefab, _passesPanelParent);
        }

        public void SetContext(Types.ContextId context)
        {
            ContextVisibilityData data = _contextVisibility.Find(i => i.Context == context);
            // An unknown context leaves every element as it was rather than hiding everything.
            if (data == null)
            {
                return;
            }

            _statusPanel.SetActive(data.ShowStatusPanel);
            // The gold panel has no flag in the table, so this method never changes its active
            // state.
            LivesPanel.SetActive(data.ShowLivesPanel);
            LivesPanel.ShowTimer = data.ShowLivesPanelTimer;
            PassesPanel.SetActive(data.ShowPassesPanel);
            // The mediator calls SetContext before applying login state, so on open, and on each
            // later login or logout, this login-button value is overridden.
            _socialLoginButton.SetActive(data.ShowLoginButton);
            _homeButton.SetActive(data.ShowHomeButton);
            _shopButton.SetActive(data.ShowShopButton);
            _shopGoldButton.SetActive(data.ShowShopGoldButton);
            _settingsButton.SetActive(data.ShowSettingsButton);
            _plainMapButton.SetActive(data.ShowPlainMapButton);
        }

        /// <summary>
        /// Raises the matching event; FormTopMostHUDMediator subscribes to each of these in
        /// OnFormOpen and removes them in OnFormClose.
        /// </summary>
        public void OpenShopGoldClickedExecute()
        {
            OpenShopGoldClicked();
        }

        public void OpenSettingsClickedExecute()
        {
            OpenSettingsClicked();
        }

        public void OpenLobbyClickedExecute()
        {
            OpenLobbyClicked();
        }

        public void SocialLoginClickedExecute()
        {
            SocialLoginClicked();
        }

        public void OpenShopClickedExecute()
        {
            OpenShopClicked();
        }

        public void OpenHomeClickedExecute()
        {
            OpenHomeClicked();
        }

        public void OpenPlainMapClickedExecute()
        {
            OpenPlainMapClicked();
        }
    }
}
