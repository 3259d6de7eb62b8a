/*
 * JSON record of world-wide settings: the order level table, a per-order wait time flag and value,
 * and rewards for replaying a level.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class WorldCommonData
    {
        [JsonProperty] public List<OrderLevelData> OrderLevels { get; private set; } = default;
        [JsonProperty] public bool WaitTimePerOrder { get; private set; } = default;
        [JsonProperty] public float OrderWaitTime { get; private set; } = default;
        [JsonProperty] public List<RewardData> ReplayLevelRewards { get; private set; } = default;
    }
}
