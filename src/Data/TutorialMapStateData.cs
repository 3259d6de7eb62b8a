/*
 * Tutorial state for the map that can reference a level by segment, index and state, and can also
 * reference an entity upgrade.
 */
using Newtonsoft.Json;

using Types;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class TutorialMapStateData : TutorialBaseStateData
    {
        [JsonProperty] public TutorialMapLevelData LevelData { get; private set; } = default;
        [JsonProperty] public TutorialShopEntityData EntityData { get; private set; } = default;
    }

    /// <summary>
    /// Shared with TutorialShopStateData, which holds the same pair of level and entity records in
    /// reverse declaration order.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class TutorialMapLevelData
    {
        [JsonProperty] public int SegmentIndex { get; private set; } = default;
        [JsonProperty] public int Index { get; private set; } = default;
        [JsonProperty] public LevelStates State { get; private set; } = default;
        [JsonProperty] public bool CompleteTutorOnCompletedState { get; private set; } = default;
    }
}
