/*
 * JSON record pairing a draft id with a component id for one product component.
 */
using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ProductComponentData
    {
        [JsonProperty] public string DraftId { get; private set; } = default;
        [JsonProperty] public string ComponentId { get; private set; } = default;
    }
}
