/*
 * Drives one shop item. On Awake its state machine spawns an info panel, reads the item's upgrade
 * data and enters Available, Locked or MaxLevel, each of which loads a view under the pivot.
 * Available publishes a selection message when pressed and re-evaluates its state when an upgrade
 * message for this item arrives. CanBeRecommended lets the scene system decide whether the
 * recommended flag is shown.
 */
using UnityEngine;
using Components;
using DG.Tweening;
using Data;
using Services.Data;
using Services.GameCore;
using Kernel.ServiceLocator;
using Utilities;
using Kernel.HSM;
using TMPro;
using UI.Components;
using UI.Behaviours;


namespace Contexts.Shop.Components
{
	[RequireComponent(typeof(Identity))]
	public class ShopEntity : MonoBehaviourFSM
	{
        [StaticInject]
        static IEntitiesDataProvider _entitiesDataProvider;
        [StaticInject]
        static IGameInstance _gameInstance;
        [StaticInject]
        static IMapDataProvider _mapDataProvider;

        [SerializeField] Transform _pivot;
        [SerializeField] Transform _infoPivot;

        public Identity Identity { get; private set; }
        public string Id { get { return Identity.Id; } }
        /// <summary>
        /// Write-only; it needs the info panel spawned by the Root state, so it works only after
        /// Awake has run the machine.
        /// </summary>
        public bool ShowRecommended
        {
            set
            {
                _itemInfo.Recommended = value;
            }
        }

        private int _upgradeLevel;
        private EntityUpgradeData _nextUpgradeData;
        private int _maxLevel;

        private EntityData _entityData;

        private UIShopItemInfo _itemInfo;
        private UIElementsBehaviour _uiElementsBehaviour;

        protected override void Awake()
        {
            base.Awake();

            _uiElementsBehaviour = UIElementsBehaviour.GetInstance("GameUI");
            // Identity is fetched before FSM.Run because the Root state reads Id immediately.
            Identity = GetComponent<Identity>();

            FSM.Run("Root");
        }

        protected override RootState CreateFsm()
		{
			return new StateMachineBuilder(name)

				.State("Root")
						.Enter(state =>
							   {
									_itemInfo = _uiElementsBehaviour.Spawn<UIShopItemInfo>(_infoPivot.position);
									_entityData = _entitiesDataProvider.GetEntityData(Id);
									_maxLevel = _entityData.Upgrades.Count;
									UpdateNextUpgradeData();

									var stateName = GetStateName();

									state.PushState(stateName);
							   })

				         .State("Available")
				                .Enter(state =>
							    {
									_itemInfo.Locked = false;
									_itemInfo.Price = _nextUpgradeData.Price;
								
									LoadView($"Shop/{_gameInstance.CurrentCity}/Segment_{_gameInstance.CurrentSegment}/Scene/{ Id }");
				                })
				                .Event("POINTER_DOWN", state =>
				                {
									MessageRouter.Publish(new ShopItemSelectedMessage() { Id = Id });
								})
				                .Message<ShopItemUpgradedMessage>((state, msg) =>
								{
									if (msg.Id == Id)
										{
										UpdateNextUpgradeData();

										var stateName = GetStateName();

										// An upgrade may move the item to MaxLevel or Locked; if
										// it stays Available, only the price is refreshed and the
										// recommended flag cleared.
										if (stateName != FSM.CurrentState.Name) state.ChangeState(stateName);
										else 
										{
											_itemInfo.Price = _nextUpgradeData.Price;
											ShowRecommended = false;
										}
									}
				                })
					     .End()

					     .State("Locked")
					            .Enter(state =>
					            {
									_itemInfo.Locked = true;

									LoadView("Shop/ShopItem_Locked");
					            })
					      .End()

                          .State("MaxLevel")
                                  .Enter(state =>
                                         {
                                        _itemInfo.Hide(null, true);

                                            LoadView($"Shop/{_gameInstance.CurrentCity}/Segment_{_gameInstance.CurrentSegment}/Scene/{ Id }");
                                         })
                          .End()

			        .End()

				.Build();
		}

        public bool CanBeRecommended()
        {
            var recommendedLevel = _nextUpgradeData?.RecommendedLevel;

            // No next upgrade data or no recommended level gives false; otherwise the level is
            // shifted down by one and clamped at 0, so 3 checks index 2 and 0 checks index 0.
            if (recommendedLevel.HasValue)
            {
                var index = Mathf.Max(0, recommendedLevel.Value - 1);

                return _mapDataProvider.IsLevelCompleted(_gameInstance.CurrentSegment, index);
            }

            return false;
        }
       
		private void UpdateNextUpgradeData()
		{
			_upgradeLevel = _entitiesDataProvider.GetEntityUpgradeLevel(Id);
			// Reads the data for the level after the stored one; a stored 0 reads level 1.
			_nextUpgradeData = _entitiesDataProvider.GetEntityUpgradeData(Id, _upgradeLevel + 1);
		}

		private string GetStateName()
		{
			// Tested first, so the next-upgrade data is read only when a further upgrade exists.
			if(_upgradeLevel >= _maxLevel)
			{
				return "MaxLevel";
			}

			// Available needs a positive price and a completed unlock level, checked one index
			// lower; a price of 0 gives Locked.
			if (_nextUpgradeData.Price > 0 && _mapDataProvider.IsLevelCompleted(_gameInstance.CurrentSegment, _nextUpgradeData.UnlockedLevel - 1)) 
			{
				return "Available";
			}

			return "Locked";
		}

		private Transform LoadView(string path)
		{
            // Old children are destroyed first so the pivot holds only the newly loaded view.
            _pivot.DestroyChildren();
            return ResourcesUtility.Instantiate<Transform>(path, _pivot);
		}
	}
}
