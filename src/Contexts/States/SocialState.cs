/*
 * Drives social login, logout and cloud-save restore for a screen state, and reports the outcomes
 * as router messages. While the state is entered, the social service's completion events are
 * forwarded as SocialLoginCompleteMessage and SocialLogoutCompleteMessage. Leaving removes those
 * handlers, closes the confirmation form and clears the confirm-button subscriptions. Login checks
 * connectivity first and shows the confirmation form when there is no network; logout asks for
 * confirmation first. Loading cloud saves authenticates with the network service, loads and
 * publishes the result, and applying them happens behind a fade before the Map scene reloads.
 */
using System;
using Kernel.Core;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Social;
using Services.GameCore;
using Services.Data;
using UI.Forms;
using UniRx;

namespace Contexts.States
{
    public class SocialState
    {
        /// <summary>
        /// Holds the confirm-button subscriptions made by Login and Logout. Clear on exit disposes
        /// them but keeps the group usable for the next entry; Dispose on destroy ends the group.
        /// </summary>
        private CompositeDisposable _disposable = new CompositeDisposable();

        [StaticInject]
        private static ISocialService _socialService;

        [StaticInject]
        private static INetworkService _networkService;

        [StaticInject]
        private static IPlayerSaves _playerSaves;

        private Form _confirmForm;

        private void Awake()
        {
            _confirmForm = UI.Forms.FormDialogConfirmation.Create();
        }

        private void OnEnter()
        {
            _socialService.LoginCompleted += SocialService_LoginCompleted;
            _socialService.LogoutCompleted += SocialService_LogoutCompleted;
        }

        private void OnExit()
        {
            if(_confirmForm != null)
                _confirmForm.Close();

            _socialService.LoginCompleted -= SocialService_LoginCompleted;
            _socialService.LogoutCompleted -= SocialService_LogoutCompleted;
            _disposable.Clear();
        }

        private void OnDestroy()
        {
            if(_confirmForm != null)
                _confirmForm.Destroy();

            _disposable.Dispose();
        }

        public void Login()
        {
            // The callback receives Unity's NetworkReachability, and any value other than
            // NotReachable starts the real login.
            _networkService.CheckConnection((reachability) =>
            {
                if (reachability == UnityEngine.NetworkReachability.NotReachable)
                {
                    _confirmForm.Open(I2.Loc.ScriptLocalization.NO_NETWORK_CONNECTION);

                    // Either button on the error form ends the login flow with a message whose
                    // IsLoggedIn is unset.
                    MessageRouter.Subscribe<ConfirmOkMessage>((msg) =>
                    {
                        MessageRouter.Publish(new SocialLoginCompleteMessage());
                    }).AddTo(_disposable);

                    MessageRouter.Subscribe<ConfirmCancelMessage>((msg) =>
                    {
                        MessageRouter.Publish(new SocialLoginCompleteMessage());
                    }).AddTo(_disposable);
                }
                else
                {
                    _socialService.Login();
                }
            });
        }

        public void Logout()
        {
            _confirmForm.Open(I2.Loc.ScriptLocalization.SOCIAL.SIGN_OUT_CONFIRM);

            // OK performs the real logout, whose completion arrives through LogoutCompleted while
            // the state is entered. Cancel reports completion at once without logging out.
            MessageRouter.Subscribe<ConfirmOkMessage>((msg) =>
            {
                _socialService.Logout();
            }).AddTo(_disposable);

            MessageRouter.Subscribe<ConfirmCancelMessage>((msg) =>
            {
                MessageRouter.Publish(new SocialLogoutCompleteMessage());
            }).AddTo(_disposable);
        }

        /// <summary>
        /// Nothing is published when the user is not logged in or auth fails. Only a finished cloud
        /// load publishes, with CloudSavesLoaded set to its success flag.
        /// </summary>
        public void LoadCloudSaves()
        {
            if(_socialService.IsLoggedIn)
            {
                _networkService.Auth(_socialService.UserToken, (isLoggedIn) =>
                {
                    if(isLoggedIn)
                    {
                        _playerSaves.LoadFromCloud((success) =>
                        {
                            MessageRouter.Publish(new LoadCloudSavesCompleteMessage { CloudSavesLoaded = success });
                        });
                    }
                });
            }
        }

        public void ApplyCloudSaves()
        {
            // The saves are applied inside the fade callback and before the Map scene loads, so
            // the new scene starts with the restored data.
            ScreenFader.FadeIn(() =>
            {
                _playerSaves.ApplyLoadedFromCloud();

                KernelApplication.LoadScene("Map");
            });
        }

        private void SocialService_LoginCompleted(bool isLoggedIn)
        {
            MessageRouter.Publish(new SocialLoginCompleteMessage { IsLoggedIn = isLoggedIn });
        }

        private void SocialService_LogoutCompleted()
        {
            MessageRouter.Publish(new SocialLogoutCompleteMessage());
        }
    }
}
