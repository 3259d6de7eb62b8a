/*
 * JSON record for a level condition, holding its enum type, a count and whether meeting it is
 * optional.
 */
using Newtonsoft.Json;

using Types;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class LevelConditionData
    {
        [JsonProperty] public LevelConditionType Type { get; private set; } = default;
        [JsonProperty] public int Count { get; private set; } = default;
        [JsonProperty] public bool Optional { get; private set; } = default;
    }
}
