/*
 * JSON record for a level target, holding its enum type, an id and a count.
 */
using Newtonsoft.Json;

using Types;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class LevelTargetData
    {
        [JsonProperty] public LevelTargetType Type { get; private set; } = default;
        [JsonProperty] public string Id { get; private set; } = default;
        [JsonProperty] public int Count { get; private set; } = default;
    }
}
