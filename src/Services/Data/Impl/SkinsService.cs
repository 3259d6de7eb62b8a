using System.Collections.Generic;
using System.Linq;
using Kernel.ServiceLocator;
using Data;
using Services.GameCore;

namespace Services.Data.Impl
{
    /// <summary>
    /// The skins of each item from the segment config (the first is the default) and the skin in
    /// use from the segment save. An item that DependsOn another takes the skin at the same place
    /// in its own list as the other item's skin in use, and is not offered on its own.
    /// </summary>
    [RegisterSingleton(typeof(ISkinsService))]
    class SkinsService : ISkinsService
    {
        [StaticInject] static IDataService  _dataService;
        [StaticInject] static IPlayerSaves  _playerSaves;
        [StaticInject] static IGameInstance _gameInstance;

        public void Awake()
        {
        }
        public void Destroy()
        {
        }
        public void Reset()
        {
        }

        public List<string> GetItems(int segmentIndex = -1)
        {
            return GetSkinsData(segmentIndex).Where(i => i.Value.DependsOn == null).Select(i => i.Key).ToList();
        }

        public List<string> GetSkins(string itemId, int segmentIndex = -1)
        {
            SkinsData data;
            return GetSkinsData(segmentIndex).TryGetValue(itemId, out data) && data.Skins != null ? data.Skins : new List<string>();
        }

        /// <summary>
        /// The item id when the item has no skins.
        /// </summary>
        public string GetUsedSkin(string itemId, int segmentIndex = -1)
        {
            return GetUsedSkin(itemId, true, segmentIndex);
        }

        public string GetUsedSkin(string itemId, bool itemIdAsFallback, int segmentIndex = -1)
        {
            var skins = GetSkins(itemId, segmentIndex);
            if (skins.Count == 0)
                return itemIdAsFallback ? itemId : null;

            var dependsOn = GetSkinsData(segmentIndex)[itemId].DependsOn;
            if (dependsOn != null)
                return skins[UnityEngine.Mathf.Clamp(GetSkins(dependsOn, segmentIndex).IndexOf(GetUsedSkin(dependsOn, segmentIndex)), 0, skins.Count - 1)];

            global::Data.PlayerSaves.SegmentData saveSegment;
            global::Data.PlayerSaves.SkinsData saved;
            var segments = _playerSaves.Data.City.Segments;
            if (segments.TryGetValue(segmentIndex == -1 ? _gameInstance.CurrentSegment : segmentIndex, out saveSegment)
                && saveSegment.Skins.TryGetValue(itemId, out saved) && skins.Contains(saved.UsedSkin))
                return saved.UsedSkin;

            return skins[0];
        }

        public string GetDefaultSkin(string itemId, int segmentIndex = -1)
        {
            return GetSkins(itemId, segmentIndex).FirstOrDefault();
        }

        public void UseSkin(string itemId, string skinId, int segmentIndex = -1)
        {
            _playerSaves.GetOrAddSegmentData(segmentIndex).Skins[itemId] = new global::Data.PlayerSaves.SkinsData { UsedSkin = skinId };
            _playerSaves.SaveCurrentCity();
        }

        public ItemAnimationData GetItemAnimationData(string itemId, int segmentIndex = -1)
        {
            ItemAnimationData data;
            var items = _dataService.ProductionAnimationData.Items;
            return items != null && items.TryGetValue(itemId, out data) ? data : null;
        }

        private Dictionary<string, SkinsData> GetSkinsData(int segmentIndex)
        {
            return _dataService.GetSegmentData(segmentIndex).Skins ?? new Dictionary<string, SkinsData>();
        }
    }
}
