/*
 * JSON record for one upgrade entry, holding its levels, timings, counts, price, produced items
 * and refill ids.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class EntityUpgradeData
    {
        [JsonProperty] public string Id { get; private set; } = default;
        /// <summary>
        /// Nullable, so a missing value reads as null rather than 0 and can be told apart from an
        /// explicit zero.
        /// </summary>
        [JsonProperty] public int? RecommendedLevel { get; private set; } = default;
        [JsonProperty] public int UnlockedLevel { get; private set; } = default;
        [JsonProperty] public float WorkTime { get; private set; } = default;
        [JsonProperty] public float DangerTime { get; private set; } = default;
        [JsonProperty] public int Usable { get; private set; } = default;
        [JsonProperty] public int Count { get; private set; } = default;
        [JsonProperty] public int ExtraLikes { get; private set; } = default;
        [JsonProperty] public int Price { get; private set; } = default;
        /// <summary>
        /// Stays null when the JSON omits it, as do Refill and the other reference members, because
        /// no constructor fills them.
        /// </summary>
        [JsonProperty] public List<ProductionData> Production { get; private set; } = default;
        [JsonProperty] public List<string> Refill { get; private set; } = default;
        [JsonProperty] public bool AnimateIfNew { get; private set; } = default;
    }
}
