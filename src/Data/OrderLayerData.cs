/*
 * JSON record for one product layer that can hold a nested layer, forming a chain that ends where
 * Layer is omitted and so null.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class OrderLayerData
    {
        [JsonProperty] public List<string> Products { get; private set; } = default;
        [JsonProperty] public OrderLayerData Layer { get; private set; } = default;
    }
}
