/*
 * Drives one map shop marker with a small state machine whose state names are the ShopStates
 * values as strings. On Awake it compares the passes held in the current city with the passes that
 * the segment at this shop's index requires, then starts in Opened or Closed. A Closed shop spawns
 * an info panel showing those counts. Clicking in either state publishes ChooseShopMessage
 * carrying this shop.
 */
using System;
using Components;
using Contexts.Map.Contracts;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using UnityEngine;
using Utilities;


namespace Contexts.Map.Components
{
    public class MapShop : MonoBehaviourFSM
    {
        [StaticInject]
        private static IDataService _dataService;

        [StaticInject]
        private static ICommonDataProvider _commonDataProvider;

        #region Inspector fields

        [SerializeField]
        private int _index;

        #endregion


        #region Properties

        public int Index => _index;

        /// <summary>
        /// One-based label derived in Awake, so index 0 shows as shop 1.
        /// </summary>
        public int Number { get; private set; }

        public Types.ShopStates State
        {
            get => _state;

            // Setting State switches the running machine to the state with the same enum name.
            // Awake starts the machine directly and leaves _state alone, so the property reads the
            // field's default until it is first assigned.
            set
            {
                _state = value;
                FSM.CurrentState.ChangeState(_state.ToString());
            }
        }

        #endregion


        #region Fields

        private Types.ShopStates _state;

        private UI.Behaviours.UIElementsBehaviour _uiElementsBehaviour;

        private int _requiredPasses;
        private int _currentPasses;

        #endregion


        #region MonoBehaviour's methods

        protected override void Awake()
        {
            base.Awake();
            Number = Index + 1;
            _uiElementsBehaviour = UI.Behaviours.UIElementsBehaviour.GetInstance("MapUI");

            // Both counts are read only once, here, so the Closed panel shows the values from load
            // time. Example: 3 required and 3 held gives Opened; 2 held gives Closed.
            _requiredPasses = _dataService.Segments[_index].RequiredPasses;
            _currentPasses = _commonDataProvider.CurrentCityPasses;
            if (_currentPasses >= _requiredPasses)
            {
                FSM.Run(Types.ShopStates.Opened.ToString());
            }
            else
            {
                FSM.Run(Types.ShopStates.Closed.ToString());
            }
        }

        #endregion


        #region FSM conctruction

        protected override RootState CreateFsm()
        {
            return new StateMachineBuilder("MapShop")
                .State($"{Types.ShopStates.None}")
                .End()
                .State($"{Types.ShopStates.Opened}")
                .Event("POINTER_CLICK", state =>
                {
                    MessageRouter.Publish(new ChooseShopMessage
                    {
                        Shop = this
                    });
                })
                .End()
                .State($"{Types.ShopStates.Closed}")
                .Enter(_ =>
                {
                    // The panel is placed at the shop's world position through the MapUI elements
                    // behaviour fetched in Awake.
                    _uiElementsBehaviour.Spawn<UI.Components.UIMapShopInfo>(transform.position)
                        .Init(Number, _currentPasses, _requiredPasses);
                })
                .Event("POINTER_CLICK", state =>
                {
                    MessageRouter.Publish(new ChooseShopMessage
                    {
                        Shop = this
                    });
                })
                .End()
                .Build();
        }

        #endregion
    }
}
