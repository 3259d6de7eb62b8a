/*
 * JSON record holding only the enum type of a level's lose condition.
 */
using Newtonsoft.Json;

using Types;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class LevelLoseConditionData
    {
        [JsonProperty] public LevelLoseConditionType Type { get; private set; } = default;
    }
}
