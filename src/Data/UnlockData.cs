/*
 * JSON record for one unlock, holding its enum type, the item id it refers to and a level number.
 */
using Newtonsoft.Json;

using Types;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class UnlockData
    {
        [JsonProperty] public UnlockTypes Type { get; private set; } = default;
        [JsonProperty] public string ItemId { get; private set; } = default;
        [JsonProperty] public int Level { get; private set; } = default;
    }
}
