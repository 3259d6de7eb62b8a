/*
 * JSON record of two shop offers, lives and chests, each with an added count and a price.
 */
using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ShopGoldData
    {
        [JsonProperty] public int LivesAddCount { get; private set; } = default;
        [JsonProperty] public int LivesPrice { get; private set; } = default;
        [JsonProperty] public int ChestsAddCount { get; private set; } = default;
        [JsonProperty] public int ChestsPrice { get; private set; } = default;
    }
}
