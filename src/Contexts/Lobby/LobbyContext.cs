/*
 * Sets up the lobby scene. On initialization it registers the lobby systems, announces the context
 * switch and records the lobby as the current context. On start it logs the city and segment, runs
 * a hierarchical state machine from Root and calls ScreenFader.FadeOut. The machine nests Tutorial
 * under Root and Main under Tutorial, with Shop and Settings under Main and SocialLogout under
 * Settings, and passes lobby messages to the concrete state objects.
 */
using Contexts.Lobby.States;
using Contexts.States;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.GameCore;
using Types;
using UnityEngine;


namespace Contexts.Lobby
{
    /// <summary>
    /// Unity runs the callbacks of scripts with order -1000 ahead of scripts left at the default
    /// order of 0.
    /// </summary>
    [DefaultExecutionOrder(-1000)]
    public class LobbyContext : LocalSceneContext
    {
        [StaticInject]
        private static IGameInstance _gameInstance;

        /// <summary>
        /// Init services and systems here
        /// </summary>
        protected override void OnInitialized()
        {
            Locator.RegisterSingleton<Systems.LobbySystem>();
            Locator.RegisterSingleton<Systems.LobbySceneSystem>();

            PrepareContext();

            // Publishing before the assignment below is what lets From carry the previous context;
            // swapping the two steps would report Lobby as both Current and From.
            MessageRouter.Publish(new ContextChangedMessage
            {
                Current = ContextId.Lobby.ToString(),
                From = _gameInstance.CurrentContext.ToString()
            });

            _gameInstance.CurrentContext = ContextId.Lobby;
        }

        protected override void StartContext()
        {
            Debug.LogFormat("Start LobbyContext, City: {0}, Segment: {1}", _gameInstance.CurrentCity, _gameInstance.CurrentSegment);
            FSM.Run("Root");
            ScreenFader.FadeOut();
        }

        /// <summary>
        /// Nothing is torn down when the lobby stops.
        /// </summary>
        protected override void StopContext()
        {
        }

        /// <summary>
        /// Root and Tutorial have no work of their own: each enter hook pushes the next state at
        /// once, so Run("Root") carries on down to Main.
        /// </summary>
        protected override RootState BuildStateMachine()
        {
            var root = new LobbyRootState();
            var main = new LobbyMainState();
            var shop = new ShopState();
            var settings = new SettingsState();
            var social = new SocialState();
            return new StateMachineBuilder(GetType().Name)
                   //===========================================
                   .State("Root")
                   .Concrete(root)
                   .Enter(state =>
                   {
                       state.PushState("Tutorial");
                   })
                   .State("Tutorial")
                   .Enter(state =>
                   {
                       state.PushState("Main");
                   })
                   .State("Main")
                   .Concrete(main)
                   .Message<SkinItemSelectedMessage>((state, msg) =>
                   {
                       main.OpenForm(msg.ItemId);
                   })
                   .Message<SkinChangedMessage>((state, msg) =>
                   {
                       main.ChangeSkin(msg.ItemId, msg.SkinId);
                   })
                   .Message<LoadMapMessage>((state, msg) =>
                   {
                       main.LoadMap();
                   })
                   .Message<OpenShopGoldMessage>((state, msg) =>
                   {
                       // Main pushes Shop and Settings, while Shop and Settings switch to each
                       // other with ChangeState instead of stacking.
                       state.PushState("Shop");
                   })
                   .Message<OpenSettingsMessage>((state, msg) =>
                   {
                       state.PushState("Settings");
                   })
                   //===========================================
                   .State("Shop")
                   .Concrete(shop)
                   .Message<BuyIAPMessage>((state, args) =>
                   {
                       shop.BuyIAP(args);
                   })
                   .Message<BuyLivesMessage>((state, args) =>
                   {
                       shop.BuyLives(args);
                   })
                   .Message<BackMessage>((state, msg) =>
                   {
                       state.PopState();
                   })
                   .Message<OpenSettingsMessage>((state, msg) =>
                   {
                       state.ChangeState("Settings");
                   })
                   .End()
                   //===========================================
                   .State("Settings")
                   .Concrete(settings)
                   .Message<BackMessage>((state, msg) =>
                   {
                       state.PopState();
                   })
                   .Message<OpenShopGoldMessage>((state, msg) =>
                   {
                       state.ChangeState("Shop");
                   })
                   .Message<SocialLogoutMessage>((state, msg) =>
                   {
                       // SocialLogout is nested under Settings; its enter hook starts the logout,
                       // and it pops itself once SocialLogoutCompleteMessage arrives.
                       state.PushState("SocialLogout");
                   })
                   //===========================================
                   .State("SocialLogout")
                   .Concrete(social)
                   .Enter(state =>
                   {
                       social.Logout();
                   })
                   .Message<SocialLogoutCompleteMessage>((state, msg) =>
                   {
                       state.PopState();
                    })
                   .End()
                   //===========================================
                   .End()
                   .End()
                   .End()
                   .End()
                   .Build();
        }
    }
}
