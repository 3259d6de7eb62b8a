/*
 * Connects the top HUD view to the data and social services. On open it first pushes the current
 * context, gold, lives, restore time, login state and pass count into the view, then subscribes to
 * the services' change events and the view's click events. Clicks are turned into messages
 * published on the HSM message router, so the view never acts on them itself. OnFormClose removes
 * exactly the handlers that OnFormOpen adds.
 */
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using Services.GameCore;
using Services.Social;

namespace UI.Forms
{
    public class FormTopMostHUDMediator : FormMediator<FormTopMostHUD>
    {
        /// <summary>
        /// These static fields are filled by the service locator and are shared by every mediator
        /// instance, outliving the form, which is why OnFormClose must detach everything attached
        /// to them.
        /// </summary>
        [StaticInject]
        private static ICommonDataProvider _commonDataProvider;

        [StaticInject]
        private static IGameInstance _gameInstance;

        [StaticInject]
        private static ISocialService _socialService;

        protected override void OnFormOpen()
        {
            // Context is applied first, so the login-button rule applied a few lines below
            // overrides the table's login flag.
            View.SetContext(_gameInstance.CurrentContext);
            CommonDataProvider_LifeNextRestoringTimeChanged(_commonDataProvider.LifeNextRestoringTime);
            CommonDataProvider_GoldChanged(_commonDataProvider.Gold);
            CommonDataProvider_LivesChanged(_commonDataProvider.Lives);
            SocialService_LoginCompleted(_socialService.IsLoggedIn);
            // Read once on open; no change event is subscribed for passes, so the count stays
            // fixed while the form is open.
            View.PassesPanel.Count = _commonDataProvider.CurrentCityPasses;

            // Subscribing after the initial push means the view starts with current values even if
            // no change event ever fires.
            _commonDataProvider.GoldChanged += CommonDataProvider_GoldChanged;
            _commonDataProvider.LivesChanged += CommonDataProvider_LivesChanged;
            _commonDataProvider.LifeNextRestoringTimeChanged += CommonDataProvider_LifeNextRestoringTimeChanged;
            _socialService.LoginCompleted += SocialService_LoginCompleted;
            _socialService.LogoutCompleted += SocialService_LogoutCompleted;

            // Tapping the lives panel or the gold panel goes to the same handler as the gold shop
            // button.
            View.LivesPanel.Clicked += View_OpenShopGoldClicked;
            View.GoldPanel.Clicked += View_OpenShopGoldClicked;

            View.OpenShopGoldClicked += View_OpenShopGoldClicked;
            View.OpenSettingsClicked += View_OpenSettingsClicked;
            View.OpenLobbyClicked += View_OpenLobbyClicked;
            View.SocialLoginClicked += View_SocialLoginClicked;
            View.OpenShopClicked += View_OpenShopClicked;
            View.OpenHomeClicked += View_OpenHomeClicked;
            View.OpenPlainMapClicked += View_OpenPlainMapClicked;
        }

        protected override void OnFormClose()
        {
            // Must mirror OnFormOpen one for one; a handler left attached would keep writing to
            // this view after close.
            _commonDataProvider.GoldChanged -= CommonDataProvider_GoldChanged;
            _commonDataProvider.LivesChanged -= CommonDataProvider_LivesChanged;
            _commonDataProvider.LifeNextRestoringTimeChanged -= CommonDataProvider_LifeNextRestoringTimeChanged;
            _socialService.LoginCompleted -= SocialService_LoginCompleted;
            _socialService.LogoutCompleted -= SocialService_LogoutCompleted;

            View.LivesPanel.Clicked -= View_OpenShopGoldClicked;
            View.GoldPanel.Clicked -= View_OpenShopGoldClicked;

            View.OpenShopGoldClicked -= View_OpenShopGoldClicked;
            View.OpenSettingsClicked -= View_OpenSettingsClicked;
            View.OpenLobbyClicked -= View_OpenLobbyClicked;
            View.SocialLoginClicked -= View_SocialLoginClicked;
            View.OpenShopClicked -= View_OpenShopClicked;
            View.OpenHomeClicked -= View_OpenHomeClicked;
            View.OpenPlainMapClicked -= View_OpenPlainMapClicked;
        }

        private void CommonDataProvider_GoldChanged(int goldCount)
        {
            View.GoldPanel.Count = goldCount;
        }

        private void CommonDataProvider_LivesChanged(int lives)
        {
            // IsFullLives is read from the provider, not derived from the lives argument.
            View.LivesPanel.IsFullLives = _commonDataProvider.IsFullLives;
            View.LivesPanel.LivesCount = lives;
        }

        private void CommonDataProvider_LifeNextRestoringTimeChanged(int time)
        {
            View.LivesPanel.RestoringTime = time;
        }

        private void View_OpenShopGoldClicked()
        {
            Kernel.HSM.MessageRouter.Publish(new OpenShopGoldMessage());
        }

        private void View_OpenSettingsClicked()
        {
            Kernel.HSM.MessageRouter.Publish(new OpenSettingsMessage());
        }

        private void View_OpenLobbyClicked()
        {
            Kernel.HSM.MessageRouter.Publish(new LoadLobbyMessage());
        }

        private void View_SocialLoginClicked()
        {
            Kernel.HSM.MessageRouter.Publish(new SocialLoginMessage());
        }

        private void SocialService_LoginCompleted(bool isLoggedIn)
        {
            // The login button shows only in the Map or Home context while not logged in. For
            // example, Home with isLoggedIn false gives true, Home with true gives false, and any
            // other context gives false.
            View.ShowLoginButton = (_gameInstance.CurrentContext == Types.ContextId.Map ||
                _gameInstance.CurrentContext == Types.ContextId.Home) && !isLoggedIn;
        }
        private void SocialService_LogoutCompleted()
        {
            // After logout the button reappears, but again only in the Map or Home context.
            View.ShowLoginButton = _gameInstance.CurrentContext == Types.ContextId.Map ||
                _gameInstance.CurrentContext == Types.ContextId.Home;
        }

        private void View_OpenShopClicked()
        {
            Kernel.HSM.MessageRouter.Publish(new LoadShopMessage());
        }

        private void View_OpenHomeClicked()
        {
            Kernel.HSM.MessageRouter.Publish(new LoadHomeMessage());
        }

        private void View_OpenPlainMapClicked()
        {
            Kernel.HSM.MessageRouter.Publish(new LoadPlainMapMessage());
        }
    }
}
