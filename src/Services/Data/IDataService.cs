/*
 * Declares the loaded game configuration: one data object per domain plus the list of segments.
 * LoadData and IsLoaded let a caller trigger loading and check its state before reading the
 * per-domain properties.
 */
using System.Collections.Generic;
using Data;
using Kernel.ServiceLocator;

namespace Services.Data
{
    public interface IDataService : IService
    {
        bool IsLoaded { get; }

        int ConfigVersion { get; }

        /// <summary>
        /// Nullable bool, so besides true and false it has a third state, null, which callers must
        /// handle on its own.
        /// </summary>
        bool? WorldConfigEnabled { get; }

        BoostersData BoostersData { get; }

        TutorialData TutorialCommonData { get; }

        TutorialData TutorialData { get; }

        CharacterData CharacterData { get; }

        PawnData PawnData { get; }

        LivesData LivesData { get; }

        ShopGoldData ShopGoldData { get; }

        WorldCommonData WorldCommonData { get; }

        List<SegmentData> Segments { get; }

        IAPsData IAPsData { get; }

        ProductionAnimationData ProductionAnimationData { get; }

        void LoadData();

        /// <summary>
        /// Same -1 default for the segment index as the other data providers.
        /// </summary>
        SegmentData GetSegmentData(int segmentIndex = -1);
    }
}
