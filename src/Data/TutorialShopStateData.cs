/*
 * Shop tutorial state that adds an entity upgrade reference and a level reference to the base id
 * and class name.
 */
using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class TutorialShopStateData : TutorialBaseStateData
    {
        [JsonProperty] public TutorialShopEntityData EntityData { get; private set; } = default;
        [JsonProperty] public TutorialMapLevelData LevelData { get; private set; } = default;
    }

    /// <summary>
    /// Names an entity by id together with an upgrade level; the map state uses this type as well.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class TutorialShopEntityData
    {
        [JsonProperty] public string EntityId { get; private set; } = default;
        [JsonProperty] public int UpgradeLevel { get; private set; } = default;
    }
}
