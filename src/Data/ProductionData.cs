/*
 * JSON record that carries only the id of one production entry.
 */
using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ProductionData
    {
        [JsonProperty] public string Id { get; private set; } = default;
    }
}
