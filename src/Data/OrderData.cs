/*
 * JSON record for one order option: its group, a weight, flags for single and default orders, and
 * the top layer of products.
 */
using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class OrderData
    {
        [JsonProperty] public string Group { get; private set; } = default;
        [JsonProperty] public int Weight { get; private set; } = default;
        [JsonProperty] public bool SingleOrder { get; private set; } = default;
        [JsonProperty] public bool IsDefault { get; private set; } = default;
        [JsonProperty] public OrderLayerData Layer { get; private set; } = default;
    }
}
