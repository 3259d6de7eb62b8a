/*
 * Shop scene context. On initialization it registers the shop scene system, prepares injection,
 * announces the switch from the previous context and records Shop as the current context. On start
 * it runs the state machine from Root and calls ScreenFader.FadeOut. The machine nests Root,
 * Tutorial and Main, each entering its child, so Main runs beneath the shop tutorial state. Main
 * routes item selection and upgrade messages to ShopMainState and loads the Map scene from a fade
 * callback on LoadHomeMessage.
 */
using Kernel.Core;
using Kernel.HSM;
using Kernel.UI;
using Services.GameCore;
using Services.Data;
using Contexts.Shop.States;
using Contexts.Shop.Systems;
using Types;
using UnityEngine;

namespace Contexts.Shop
{
    /// <summary>
    /// Execution order -1000 makes this component's Unity callbacks run before those of scripts
    /// with the default order.
    /// </summary>
    [DefaultExecutionOrder(-1000)]
    public class ShopContext : LocalSceneContext
    {
        [Kernel.ServiceLocator.StaticInject]
        private static IGameInstance _gameInstance;

        [Kernel.ServiceLocator.StaticInject]
        private static ITutorialService _tutorialService;

        protected override void OnInitialized()
        {
            // Registered before PrepareContext, whose injection pass and service run follow.
            Kernel.ServiceLocator.Locator.RegisterSingleton<ShopSceneSystem>();

            PrepareContext();

            // Published before CurrentContext is set, so From names the previous context.
            MessageRouter.Publish(new ContextChangedMessage
            {
                Current = ContextId.Shop.ToString(),
                From = _gameInstance.CurrentContext.ToString()
            });

            _gameInstance.CurrentContext = ContextId.Shop;
        }

        protected override void StartContext()
        {
            Debug.Log($"Start ShopContext, City: {_gameInstance.CurrentCity}, Segment: {_gameInstance.CurrentSegment}");

            FSM.Run("Root");

            ScreenFader.FadeOut();
        }

        protected override RootState BuildStateMachine()
        {
            var root = new ShopRootState();
            var main = new ShopMainState();

            var tutorialState = _tutorialService.CreateTutorial(TutorialScopes.Shop);

            // The builder is named after this component's object name; each End closes one nested
            // state level.
            var build = new StateMachineBuilder(name)

                    .State("Root").Concrete(root)

                    .Enter(state => state.PushState("Tutorial"))
                    .State("Tutorial").Concrete(tutorialState)

                    .Enter(state => state.PushState("Main"))
                    .State("Main").Concrete(main)

                    .Message<ShopItemSelectedMessage>((state, msg) => main.ShowUpgradeForm(msg.Id))
                    .Message<ShopItemUpgradeMessage>((state, msg) => main.UpgradeShopItem(msg.Id, msg.Price, msg.Level))

                    .Message<LoadHomeMessage>((state, msg) =>
                    {
                        ScreenFader.FadeIn(() =>
                        {
                            KernelApplication.LoadScene("Map");
                        });
                    })
                    .End()
                    .End()
                    .End()
                  ;

            return build.Build();
        }
    }
}
