using Newtonsoft.Json;

using UnityEngine.Purchasing;

namespace Data
{
    /// <summary>
    /// One store product; Id must match the Id of its shop item.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class IAPData
    {
        [JsonProperty] public string Id { get; private set; } = default;
        [JsonProperty] public ProductType ProductType { get; private set; } = default;
        [JsonProperty] public PayoutType PayoutType { get; private set; } = default;
        /// <summary>
        /// "Gold" for a gold pack.
        /// </summary>
        [JsonProperty] public string SubType { get; private set; } = default;
        [JsonProperty] public double Quantity { get; private set; } = default;
    }
}
