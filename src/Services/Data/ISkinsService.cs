/*
 * Declares skin lookups: the items in a segment, the skins of an item, and an item's default and
 * current skin, plus its animation data. All of them take a segment index that defaults to -1.
 */
using System.Collections.Generic;
using Data;
using Kernel.ServiceLocator;

namespace Services.Data
{
    public interface ISkinsService: IService
    {
        List<string> GetItems(int segmentIndex = -1);

        List<string> GetSkins(string itemId, int segmentIndex = -1);

        string GetUsedSkin(string itemId, int segmentIndex = -1);

        /// <summary>
        /// This overload adds the itemIdAsFallback flag, which the shorter overload doesn't take.
        /// </summary>
        string GetUsedSkin(string itemId, bool itemIdAsFallback, int segmentIndex = -1);

        string GetDefaultSkin(string itemId, int segmentIndex = -1);

        void UseSkin(string itemId, string skinId, int segmentIndex = -1);

        ItemAnimationData GetItemAnimationData(string itemId, int segmentIndex = -1);
    }
}
