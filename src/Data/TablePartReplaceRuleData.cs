/*
 * JSON record for one replace rule, holding an index and the id and index of the replacement.
 */
using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class TablePartReplaceRuleData
    {
        [JsonProperty] public int Index { get; private set; } = default;
        [JsonProperty] public string ReplaceWithId { get; private set; } = default;
        [JsonProperty] public int ReplaceWithIndex { get; private set; } = default;
    }
}
