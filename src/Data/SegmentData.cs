/*
 * JSON record for one map segment: a required pass count, string-keyed tables of entities, skins,
 * product components and orders, and its ordered level list.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class SegmentData
    {
        [JsonProperty] public int RequiredPasses { get; private set; } = default;
        [JsonProperty] public Dictionary<string, EntityData> Entities { get; private set; } = default;
        [JsonProperty] public Dictionary<string, SkinsData> Skins { get; private set; } = default;
        [JsonProperty] public Dictionary<string, ProductComponentData> ProductComponents { get; private set; } = default;
        [JsonProperty] public Dictionary<string, OrderData> Orders { get; private set; } = default;
        /// <summary>
        /// Each element runs LevelData's deserialization callback, which adds booster offers based
        /// on the level's target and condition.
        /// </summary>
        [JsonProperty] public List<LevelData> Levels { get; private set; } = default;
    }
}
