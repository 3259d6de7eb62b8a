/*
 * Guides the player through upgrading two fixed shop items, first DressDummy and then Steamer, as
 * a linear state machine driven by messages. For each item it shows a hint and waits for that item
 * to be selected. It then waits for the upgrade form to open, shows the upgrade-button hint while
 * topping up gold so the purchase is affordable, and waits for that item's upgrade and then for
 * the form to close. After both items a closing hint waits for the Home load, and Finished marks
 * two tutorials complete through the inherited tutorial service.
 */
using Types;
using Contexts.States;
using Managers;
using Services.Data;
using UI.Behaviours;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Contexts.Shop.Components;

namespace Contexts.Shop.States
{
    public class ShopTutorialStateUpgradeItems : TutorialBaseState
    {
        /// <summary>
        /// Names of the tutorial states; the builder below spells the same names as string
        /// literals, so a rename must change both places.
        /// </summary>
        public class States : BaseStates
        {
            public const string ShowEntity_1 = "ShowEntity_1";
            public const string WaitUpgradeOpened_1 = "WaitUpgradeOpened_1";
            public const string ShowUpgradeButton_1 = "ShowUpgradeButton_1";
            public const string WaitUpgradeClosed_1 = "WaitUpgradeClosed_1";
            public const string ShowEntity_2 = "ShowEntity_2";
            public const string WaitUpgradeOpened_2 = "WaitUpgradeOpened_2";
            public const string ShowUpgradeButton_2 = "ShowUpgradeButton_2";
            public const string WaitUpgradeClosed_2 = "WaitUpgradeClosed_2";
            public const string Exit = "Exit";
        }

        [StaticInject] 
        static IEntitiesDataProvider _entitiesDataProvider;
        [StaticInject] 
        static ICommonDataProvider _commonDataProvider;

        /// <summary>
        /// These ids must match Identity ids in the Entity group, because Root looks the items up
        /// by them.
        /// </summary>
        private const string EntityId_1 = "DressDummy";
        private const string EntityId_2 = "Steamer";

        private ShopEntity _shopEntity_1;
        private ShopEntity _shopEntity_2;

        protected override RootState CreateStateMachine(string stateMachineName)
        {
            return new StateMachineBuilder(stateMachineName)

                    .State("Root")
                        .Enter(state =>
                               {
                                   // Both entities are resolved on entering Root, so they must
                                   // already exist in the scene; Idle then moves straight to the
                                   // first step.
                                   _shopEntity_1 = IdentityManager.GetIdentity("Entity", EntityId_1).GetComponent<ShopEntity>();
                                   _shopEntity_2 = IdentityManager.GetIdentity("Entity", EntityId_2).GetComponent<ShopEntity>();

                                   state.PushState("Idle");
                               })

                        .State("Idle")
                            .Enter(state =>
                                   {
                                       state.ChangeState("ShowEntity_1");
                                   })
                        .End()

                        .State("ShowEntity_1")
                        .Enter(state =>
                               {
                                   // Each Open in this machine is paired with a Close in the
                                   // message handler that leaves the step.
                                   TutorialBehaviour.Open("Shop_UpgradeItems_01");
                               })
                        .Message<ShopItemSelectedMessage>((state, msg) =>
                               {
                                   // Selecting any other item leaves the step unchanged, so only
                                   // the highlighted item advances the tutorial.
                                   if (msg.Id == _shopEntity_1.Identity.Id)
                                   {
                                       TutorialBehaviour.Close();
                                       state.ChangeState("WaitUpgradeOpened_1");
                                   }
                               })
                        .End()

                        .State("WaitUpgradeOpened_1")
                        .Message<FormUpgradeShopItemOpenedMessage>((state, msg) =>
                                                          {
                                                              // Any opening of the upgrade form advances; the
                                                              // message is not checked against the item id.
                                                              state.ChangeState("ShowUpgradeButton_1");
                                                          })
                        .End()

                        .State("ShowUpgradeButton_1")
                        .Enter(state => 
                               {
                                   TutorialBehaviour.Open("Shop_UpgradeItems_02");

                                   // Gold is topped up on entering this step, before the player
                                   // presses the button, so the player can afford this upgrade.
                                   GiveExtraGold(EntityId_1);
                               })
                        .Message<ShopItemUpgradedMessage>((state, msg) =>
                               {
                                   if (msg.Id == _shopEntity_1.Identity.Id)
                                   {
                                       TutorialBehaviour.Close();
                                       state.ChangeState("WaitUpgradeClosed_1");
                                   }
                               })
                        .End()

                        .State("WaitUpgradeClosed_1")
                        .Message<FormUpgradeShopItemClosedMessage>((state, msg) =>
                                                          {
                                                              // Closing the form for the first item starts the
                                                              // second item's sequence, which mirrors the first.
                                                              state.ChangeState("ShowEntity_2");
                                                          })
                        .End()

                        .State("ShowEntity_2")
                        .Enter(state =>
                               {
                                   TutorialBehaviour.Open("Shop_UpgradeItems_03");
                               })
                        .Message<ShopItemSelectedMessage>((state, msg) =>
                               {
                                   if (msg.Id == _shopEntity_2.Identity.Id)
                                   {
                                       TutorialBehaviour.Close();
                                       state.ChangeState("WaitUpgradeOpened_2");
                                   }
                               })
                        .End()

                        .State("WaitUpgradeOpened_2")
                        .Message<FormUpgradeShopItemOpenedMessage>((state, msg) =>
                                                          {
                                                              state.ChangeState("ShowUpgradeButton_2");
                                                          })
                        .End()

                        .State("ShowUpgradeButton_2")
                        .Enter(state => 
                               {
                                   TutorialBehaviour.Open("Shop_UpgradeItems_04");

                                   GiveExtraGold(EntityId_2);
                               })
                        .Message<ShopItemUpgradedMessage>((state, msg) =>
                               {
                                   if (msg.Id == _shopEntity_2.Identity.Id)
                                   {
                                       TutorialBehaviour.Close();
                                       state.ChangeState("WaitUpgradeClosed_2");
                                   }
                               })
                        .End()

                        .State("WaitUpgradeClosed_2")
                        .Message<FormUpgradeShopItemClosedMessage>((state, msg) =>
                                                          {
                                                              state.ChangeState("Exit");
                                                          })
                        .End()

                        .State("Exit")
                        .Enter(state =>
                               {
                                   TutorialBehaviour.Open("Shop_UpgradeItems_05");
                               })
                        .Message<LoadHomeMessage>((state, msg) => 
                               {
                                   TutorialBehaviour.Close();

                                   // Exit is left only on a LoadHomeMessage, and its hint is
                                   // closed before Finished is entered.
                                   state.ChangeState("Finished");
                               })
                        .End()

                        .State("Finished")
                        .Enter(state =>
                               {
                                   // Both the shop and the map upgrade tutorials are recorded as
                                   // complete, so finishing here covers the map one too.
                                   _tutorialService.CompleteTutorial("Shop_UpgradeItems");
                                   _tutorialService.CompleteTutorial("Map_UpgradeItems");
                               })
                        .End()
                    
                    .End()

                    .Build();
        }

        private void GiveExtraGold(string entityId)
        {
            // Price of the next upgrade; a stored level 2 reads level 3's price.
            var nextLevel = _entitiesDataProvider.GetEntityUpgradeLevel(entityId) + 1;
            var data = _entitiesDataProvider.GetEntityUpgradeData(entityId, nextLevel);
            var price = data.Price;

            // Only a shortfall is granted: with gold 30 and price 100, 70 is accrued as a tutorial
            // accrual, while gold at or above the price gets nothing.
            if (_commonDataProvider.Gold < price)
            {
                _commonDataProvider.GoldAccrual(price - _commonDataProvider.Gold, GoldAccrualType.Tutorial);
            }
        }
    }
}
