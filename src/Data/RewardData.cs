/*
 * JSON record for one reward, holding its enum type, an item id, a value and a flag named IsShow.
 */
using Newtonsoft.Json;

using Types;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RewardData
    {
        [JsonProperty] public RewardTypes Type { get; private set; } = default;
        [JsonProperty] public string ItemId { get; private set; } = default;
        [JsonProperty] public int Value { get; private set; } = default;
        [JsonProperty] public bool IsShow { get; private set; } = default;
    }
}
