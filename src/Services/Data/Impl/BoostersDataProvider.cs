/*
 * Manages the player's boosters. Booster definitions come from the loaded config through the data
 * service, and the per-level offer lists come from level data. Two pieces of state live in the
 * player's common save: a set of booster ids marked as used, and a count of available boosters for
 * each id. Buying compares the price with gold from the common data provider, adds one to the
 * count and spends the gold. Using a booster marks it as used and takes one from the count. Every
 * method that changes state writes the save right after the change.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Kernel.ServiceLocator;
using Data;
using Data.PlayerSaves;
using Services.GameCore;
using UnityEngine;

namespace Services.Data.Impl
{
    [RegisterSingleton(typeof(IBoostersDataProvider))]
    class BoostersDataProvider : IBoostersDataProvider
    {
        /// <summary>
        /// These are filled by the service locator's static injection. Because they are static,
        /// every instance shares them, and they must be set before any member below runs.
        /// </summary>
        [StaticInject] static IDataService      _dataService;
        [StaticInject] static IPlayerSaves      _playerSaves;
        [StaticInject] static ICommonDataProvider _commonDataProvider;
        [StaticInject] static ILevelDataProvider  _levelDataProvider;

        public IEnumerable<string>  UsedBoosters    { get { return SaveCommonData.UsedBoosters; } }
        public BoostersData         BoostersData    { get { return _dataService.BoostersData; } }
        public CommonData           SaveCommonData  { get { return _playerSaves.Data.Common; } }

        public void Awake() {}
        public       void               Destroy()                                                          {}
        public       void               Reset()                                                            {}
        /// <summary>
        /// The config's Boosters collection is indexed directly with no check here, so whatever
        /// that indexer does for an unknown id reaches the caller.
        /// </summary>
        public       BoosterData        GetBoosterConfig(string id)                                        { return BoostersData.Boosters[id]; }
        public Dictionary<string, BoosterData> GetOfferedBoosters(Types.BoosterOfferTypes offerType, int segmentIndex, int levelIndex)
        {
            // Each booster id the level lists for this offer type is paired with its config. For
            // example, a level listing "a" and "b" gives {a: config(a), b: config(b)}. An offer
            // type the level does not list gives an empty dictionary. Any exception is logged with
            // the offer type and also gives an empty dictionary, so the caller never gets null.
            // Such an exception could come from a bad level index, a listed id missing from the
            // config, or a duplicate id that makes ToDictionary throw.
            try
            {
                var levelData = _levelDataProvider.GetLevelData(segmentIndex, levelIndex);
                if (levelData.Boosters.ContainsKey(offerType))
                    return levelData.Boosters[offerType].ToDictionary(i => i, i => GetBoosterConfig(i));
                else
                    return new Dictionary<string, BoosterData>();
            }
            catch (Exception e)
            {
                Debug.LogError($"OfferType: {offerType}");
                Debug.LogException(e);
            }

            return new Dictionary<string, BoosterData>();
        }
        /// <summary>
        /// Returns 0 for an id with no entry. RemoveAvailableBooster deletes an entry once its
        /// count drops to zero, so no entry and zero mean the same thing.
        /// </summary>
        public       int                GetBoosterAvailableCount(string id)                                { return SaveCommonData.AvailableBoosters.ContainsKey(id) == false? 0: SaveCommonData.AvailableBoosters[id]; }
        public       void               UseBooster(string id)                                              {
            // An id is marked only once. A second call while it is already marked changes nothing,
            // so the count drops again only after RemoveUsedBooster or ClearUsedBoosters removes
            // the mark.
            if(IsBoosterUsed(id) == false)
            {
                SaveCommonData.UsedBoosters.Add(id);
                RemoveAvailableBooster(id, 1);
                _playerSaves.SaveCommon();
            }
        }
        public       bool               IsBoosterUsed(string id)                                           { return SaveCommonData.UsedBoosters.Contains(id); }
        /// <summary>
        /// A booster is affordable when its price is at most the current gold. For example, a price
        /// of 50 with exactly 50 gold can be bought.
        /// </summary>
        public       bool               IsBoosterCanBeBought(string id)                                    { return GetBoosterConfig(id).Price <= _commonDataProvider.Gold; }
        public       bool               TryBuyBooster(string id)                                           {
            if(IsBoosterCanBeBought(id))
            {
                // The count goes up before the gold is spent. Both calls write the common save
                // themselves, and the city save is written after them.
                AddAvailableBooster(id, 1);
                _commonDataProvider.GoldSpend(GetBoosterConfig(id).Price, "booster", id);
                _playerSaves.SaveCurrentCity();
                return true;
            }

            return false;
        }
        public       void               RemoveUsedBooster(string id)                                       { 
            SaveCommonData.UsedBoosters.Remove(id);
            _playerSaves.SaveCommon();
        }
        public       void               ClearUsedBoosters()                                                { SaveCommonData.UsedBoosters.Clear(); _playerSaves.SaveCommon(); }
        /// <summary>
        /// The first add creates the entry. For example, adding 2 to an absent id stores 2, and
        /// adding 1 more gives 3.
        /// </summary>
        public       void               AddAvailableBooster(string id, int count)                          { 
            Dictionary<string, int> boosters = SaveCommonData.AvailableBoosters;
            if(boosters.ContainsKey(id))
                boosters[id] += count;
            else
                boosters.Add(id, count);
            _playerSaves.SaveCommon();
        }
        public       void               RemoveAvailableBooster(string id, int count)                       {
            Dictionary<string, int> boosters = SaveCommonData.AvailableBoosters;
            if(boosters.ContainsKey(id))
            {
                boosters[id] -= count;

                // A count at zero or below removes the key instead of keeping it. For example,
                // removing 3 from a count of 2 deletes the entry rather than storing -1. An id
                // with no entry is left alone, but the save is still written.
                if(boosters[id] <= 0)
                    SaveCommonData.AvailableBoosters.Remove(id);
            }
            _playerSaves.SaveCommon();
        }
    }
}
