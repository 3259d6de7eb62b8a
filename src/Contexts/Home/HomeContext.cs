/*
 * Sets up the home scene and drives it through a hierarchical state machine. On initialization it
 * prepares the context, announces the context switch, then records Home as the current context. On
 * start it logs the city and segment, runs the machine from "Root" and fades the screen in. The
 * tree nests Root, Tutorial and Main. Main reacts to messages by pushing overlay states (shop,
 * lives, level start, settings, social login, cloud-save prompt) or by fading out into another
 * scene. A local flag captured by the lambdas joins the cloud-save completion message to Main's
 * per-frame check that opens the load prompt.
 */
using Common.Saves;
using Components.Constants;
using Kernel.Core;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using Services.GameCore;
using Types;
using UI.Forms;
using UnityEngine;

namespace Contexts.Home
{
    /// <summary>
    /// Unity runs this component's lifecycle callbacks before those with a higher execution order,
    /// so the context is set up ahead of other scene scripts.
    /// </summary>
    [DefaultExecutionOrder(-1000)]
    public class HomeContext : LocalSceneContext
    {
        [StaticInject]
        private static IGameInstance _gameInstance;
        [StaticInject]
        private static ICommonDataProvider _commonDataProvider;

        #region LocalSceneContext members

        protected override void OnInitialized()
        {
            PrepareContext();

            // Publishing before the assignment below means From still holds the previous context,
            // for example Map, while Current is Home.
            MessageRouter.Publish(new ContextChangedMessage() { Current = ContextId.Home.ToString(), From = _gameInstance.CurrentContext.ToString() });
            _gameInstance.CurrentContext = ContextId.Home;
        }

        protected override void StartContext()
        {
            Debug.LogFormat("Start HomeContext, City: {0}, Segment: {1}", _gameInstance.CurrentCity, _gameInstance.CurrentSegment);

            // The name must match the top state declared in BuildStateMachine, or the machine has
            // no state to start from.
            FSM.Run("Root");
            ScreenFader.FadeOut();
        }

        protected override RootState BuildStateMachine()
        {
            // Each state object is made once per build, and the lambdas share it; socialState
            // serves Main's cloud load, SocialLogin and SocialLogout.
            var rootState = new States.HomeRootState();
            var homeState = new States.HomeMainState();
            var shopState = new Contexts.States.ShopState();
            var settingsState = new Contexts.States.SettingsState();
            var levelStartState = new States.HomeLevelStartState();
            var liveStatusState = new Map.States.MapLivesStatusState();
            var socialState = new Contexts.States.SocialState();
            var dialogState = new Map.States.MapSuggestLoadCloudSavesState();

            // Captured by the closures: LoadCloudSavesCompleteMessage sets it, Main's Update reads
            // it, and entering SuggestLoadCloudSaves clears it, so one finished load opens the
            // prompt at most once.
            var cloudSavesLoaded = false;

            return new StateMachineBuilder(name)
                .State("Root").Concrete(rootState)
                    .Enter(state => state.PushState("Tutorial"))
                    .State("Tutorial")
                        .Enter(state => state.PushState("Main"))
                        .State("Main").Concrete(homeState)
                        .Start(state =>
                        {
                            // Once the player cancels the prompt, the flag is set below and later
                            // entries into Main no longer start a cloud load.
                            if (!_gameInstance.CloudSavesRejected)
                            {
                                socialState.LoadCloudSaves();
                            }
                        })
                        .Update(state =>
                        {
                            // Main is idle only when no child is pushed, so the prompt waits until
                            // overlays such as Shop or Settings are popped.
                            var idle = state.ActiveChild == null;
                            if (cloudSavesLoaded && idle)
                            {
                                state.PushState("SuggestLoadCloudSaves");
                            }
                        })
                        .Message<OpenLevelStartMessage>((state, msg) =>
                        {
                            // With zero lives the player goes to LivesStatus instead; from there
                            // NoLivesResolvedMessage moves on to LevelStart.
                            if (_commonDataProvider.Lives == 0)
                            {
                                state.PushState("LivesStatus");
                            }
                            else
                            {
                                state.PushState("LevelStart");
                            }
                        })
                        .Message<OpenShopGoldMessage>((state, msg) => state.PushState("Shop"))
                        .Message<LoadShopMessage>((state, args) => ScreenFader.FadeIn(() => Kernel.Core.KernelApplication.LoadScene("Shop")))
                        .Message<LoadPlainMapMessage>((state, args) => ScreenFader.FadeIn(() => Kernel.Core.KernelApplication.LoadScene("PlainMap")))
                        .Message<OpenSettingsMessage>((state, msg) => state.PushState("Settings"))
                        .Message<SocialLoginMessage>((state, msg) => state.PushState("SocialLogin"))
                        .Message<LoadCloudSavesCompleteMessage>((state, msg) => cloudSavesLoaded = msg.CloudSavesLoaded)

                        .State("Shop").Concrete(shopState)
                            .Message<BuyIAPMessage>((state, args) => shopState.BuyIAP(args))
                            .Message<BuyLivesMessage>((state, args) => shopState.BuyLives(args))
                            .Message<BackMessage>((state, msg) => state.PopState())
                            .Message<OpenSettingsMessage>((state, msg) => state.ChangeState("Settings"))
                            .End()

                        .State("LivesStatus").Concrete(liveStatusState)
                            .Message<BuyLivesMessage>((state, msg) => liveStatusState.BuyLives(msg))
                            .Message<OpenShopGoldMessage>((state, msg) => state.ChangeState("Shop"))
                            .Message<OpenSettingsMessage>((state, msg) => state.ChangeState("Settings"))
                            .Message<Map.NoLivesResolvedMessage>((state, msg) => state.ChangeState("LevelStart"))
                            .Message<BackMessage>((state, msg) => state.PopState())
                            .End()

                        .State("LevelStart").Concrete(levelStartState)
                            .Message<PlayLevelMessage>((state, args) => ScreenFader.FadeIn(() => Kernel.Core.KernelApplication.LoadScene("Game")))
                            .Message<BackMessage>((state, msg) => state.PopState())
                            .Message<OpenShopGoldMessage>((state, msg) => state.ChangeState("Shop"))
                            .Message<OpenSettingsMessage>((state, msg) => state.ChangeState("Settings"))
                            .End()

                        .State("Settings").Concrete(settingsState)
                            .Message<BackMessage>((state, msg) => state.PopState())
                            .Message<OpenShopGoldMessage>((state, msg) => state.ChangeState("Shop"))
                            .Message<SocialLogoutMessage>((state, msg) => state.PushState("SocialLogout"))

                            .State("SocialLogout").Concrete(socialState)
                                .Enter(state => socialState.Logout())
                                .Message<SocialLogoutCompleteMessage>((state, msg) => state.PopState())
                                .End()

                            .End()

                        .State("SocialLogin").Concrete(socialState)
                            .Enter(state => socialState.Login())
                            .Message<SocialLoginCompleteMessage>((state, msg) =>
                            {
                                // Cloud saves are reloaded only after a successful login, but the
                                // login state is popped back to Main either way.
                                if (msg.IsLoggedIn)
                                {
                                    socialState.LoadCloudSaves();
                                }

                                state.PopState();
                            })
                            .End()

                        .State("SuggestLoadCloudSaves").Concrete(dialogState)
                            .Enter(state => cloudSavesLoaded = false)
                            .Message<ConfirmOkMessage>((state, msg) => socialState.ApplyCloudSaves())
                            .Message<ConfirmCancelMessage>((state, msg) =>
                            {
                                // Remembered on the game instance, so Main's Start skips the cloud
                                // load from then on.
                                _gameInstance.CloudSavesRejected = true;
                                state.PopState();
                            })
                            .End()
                        .End()
                    .End()
                .End()
                .Build();
        }

        #endregion
    }

    /// <summary>
    /// Empty signal; the LevelStart state handles it by fading out and loading the "Game" scene.
    /// </summary>
    public class PlayLevelMessage
    {
    }

    /// <summary>
    /// Empty signal handled by Main, which opens LivesStatus or LevelStart depending on the current
    /// lives count.
    /// </summary>
    public class OpenLevelStartMessage
    {
    }
}
