/*
 * JSON record that carries only the id of one product.
 */
using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ProductData
    {
        [JsonProperty] public string Id { get; private set; } = default;
    }
}
