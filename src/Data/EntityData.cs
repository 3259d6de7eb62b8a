/*
 * JSON record pairing a group name with its list of upgrade entries, with only [JsonProperty]
 * members serialized.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class EntityData
    {
        [JsonProperty] public string Group { get; private set; } = default;
        [JsonProperty] public List<EntityUpgradeData> Upgrades { get; private set; } = default;
    }
}
