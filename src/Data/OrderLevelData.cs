/*
 * JSON record for one order level, holding its type, color, progress, wait time, and like and star
 * counts.
 */
using Newtonsoft.Json;

using Types;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class OrderLevelData
    {
        [JsonProperty] public OrderLevelType Type { get; private set; } = default;
        /// <summary>
        /// Defaults to the hex string for white, which is kept when the JSON omits a color.
        /// </summary>
        [JsonProperty] public string Color { get; private set; } = "#FFFFFF";
        [JsonProperty] public float Progress { get; private set; } = default;
        [JsonProperty] public float WaitTime { get; private set; } = default;
        [JsonProperty] public int Likes { get; private set; } = default;
        [JsonProperty] public int Stars { get; private set; } = default;
    }
}
