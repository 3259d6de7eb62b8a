/*
 * JSON record listing skin names together with the id of another entry they depend on.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class SkinsData
    {
        [JsonProperty] public string DependsOn { get; private set; } = default;
        [JsonProperty] public List<string> Skins { get; private set; } = default;
    }
}
