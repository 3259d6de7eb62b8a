/*
 * Keeps the player's gold and lives on top of the common save and announces every change. Each
 * gold change clamps the total at zero, increments a change counter, saves, raises GoldChanged and
 * publishes a router message. Lives are clamped between zero and the maximum, and losing a life
 * while at full lives starts the restore timer. Each Update call adds a life for every restore
 * period that has passed and reports the seconds left through LifeNextRestoringTimeChanged. The
 * full-lives checks go through the injected ICommonDataProvider.
 */
using System;
using Kernel.ServiceLocator;
using Data;
using Data.PlayerSaves;
using Kernel.HSM;
using UnityEngine;

namespace Services.Data.Impl
{
    [RegisterSingleton(typeof(ICommonDataProvider))]
    class CommonDataProvider : ICommonDataProvider
    {
        [StaticInject] static IDataService          _dataService;
        [StaticInject] static IPlayerSaves          _playerSaves;
        /// <summary>
        /// The locator resolves this to the service registered for ICommonDataProvider. The Lives
        /// setter and Update read IsFullLives through it.
        /// </summary>
        [StaticInject] static ICommonDataProvider   _commonDataProvider;

        public  ShopGoldData    ShopGoldData    { get { return _dataService.ShopGoldData; } }
        public  LivesData       LivesData       { get { return _dataService.LivesData; }    }

        private CommonData      SavesCommonData { get { return _playerSaves.Data.Common; } }
        private CityData        SavesCurrentCityData { get { return _playerSaves.Data.City; } }

        /// <summary>
        /// The events start with empty handlers, so Invoke can be called without a null check even
        /// when nothing has subscribed.
        /// </summary>
        public event Action<int>    GoldChanged                 = (a) => {};
        public event Action<int>    LivesChanged                = (a) => {};
        public event Action<int>    LifeNextRestoringTimeChanged= (a) => {};

        /// <summary>
        /// Holds the seconds-left value that Update reported last, so the event fires only when
        /// that value changes. Awake resets it to 0.
        /// </summary>
        private int                 _lastTimeLeft;

        public int     Gold
        {
            get { return SavesCommonData.Gold; }
        }
        public void    GoldAccrual(int value, Types.GoldAccrualType type)
        {
            // Negative values are accepted, and the result is clamped at zero. For example, 30
            // gold plus -50 stores 0, while the message still carries the requested -50.
            SavesCommonData.Gold = Mathf.Max(0, SavesCommonData.Gold + value);
            SavesCommonData.GoldChanges++;
            _playerSaves.SaveCommon();

            GoldChanged.Invoke(SavesCommonData.Gold);

            MessageRouter.Publish(new GoldAccrualMessage() { Amount = value, AccrualType = type });
        }
        public void    GoldSpend(int value, string productType, string productId)
        {
            // Spending more than the player holds stores 0, not a negative total. For example, 40
            // gold minus 100 gives 0, and the message still reports 100.
            SavesCommonData.Gold = Mathf.Max(0, SavesCommonData.Gold - value);
            SavesCommonData.GoldChanges++;
            _playerSaves.SaveCommon();

            GoldChanged.Invoke(SavesCommonData.Gold);

            MessageRouter.Publish(new GoldSpendMessage() { Amount = value, ProductId = productId, ProductType = productType });
        }
        public int     Lives
        {
            get { return SavesCommonData.Lives; }
            set
            {
                int prevValue       = SavesCommonData.Lives;
                // The full-lives state is read before the write, because after a loss it would
                // already be false.
                bool wasFullLives   = _commonDataProvider.IsFullLives;

                SavesCommonData.Lives = Mathf.Clamp(value, 0, Consts.Common.MaxLives);

                // The timer starts only when a life is lost from full lives. While lives are
                // already below the maximum, the existing timestamp keeps running. For example,
                // with a maximum of 5, setting 5 lives to 4 sets the next restore to now plus
                // LifeRestoringTime.
                if (prevValue > SavesCommonData.Lives && wasFullLives)
                {
                    SavesCommonData.NextLifeRestoreTimestamp = (int)(DateTime.UtcNow.ToUnixTimestamp() + Consts.Common.LifeRestoringTime);
                }

                _playerSaves.SaveCommon();

                LivesChanged.Invoke(SavesCommonData.Lives);
            }
        }
        public int     LifeNextRestoringTime
        {
            get;
            set;
        }
        public bool    IsFullLives
        {
            get { return Lives == Consts.Common.MaxLives; }
            // Assigning any value fills lives to the maximum through the Lives setter, which also
            // saves and raises LivesChanged.
            set { Lives = Consts.Common.MaxLives; }
        }

        public int CurrentCityPasses
        {
            get { return SavesCurrentCityData.Passes; }
            set { SavesCurrentCityData.Passes = value; }
        }

        public void Awake()
        {
            _lastTimeLeft = 0;
        }
        public void Destroy()
        {
            
        }
        public void Reset()
        {
            
        }

        public void Update()
        {
            // At full lives nothing runs, so LifeNextRestoringTime keeps the value it had last.
            if (_commonDataProvider.IsFullLives == false)
            {
                int timeLeft = (int)(SavesCommonData.NextLifeRestoreTimestamp - (int)DateTimeUtility.GetUnixTimestamp());
                // This loop catches up on time spent away. Each passed restore period moves the
                // timestamp forward one period and adds a life through the setter, which saves and
                // raises LivesChanged, and the loop stops at the maximum. For example, with a 600
                // s period and a timestamp 1300 s in the past, the seconds left go -1300, -700,
                // -100, then 500, and three lives are added unless the maximum comes first.
                while (timeLeft <= 0 && _commonDataProvider.IsFullLives == false)
                {
                    SavesCommonData.NextLifeRestoreTimestamp += Consts.Common.LifeRestoringTime;
                    timeLeft = (int)(SavesCommonData.NextLifeRestoreTimestamp - (int)DateTimeUtility.GetUnixTimestamp());
                    Lives++;
                }

                if (timeLeft != _lastTimeLeft)
                {
                    _lastTimeLeft = timeLeft;
                    // Reports 0 once lives are full, otherwise the seconds until the next life.
                    LifeNextRestoringTime = _commonDataProvider.IsFullLives ? 0 : timeLeft;
                    LifeNextRestoringTimeChanged.Invoke(LifeNextRestoringTime);
                }
            }
        }
    }
}
