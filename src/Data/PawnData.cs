using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PawnData
    {
        /// <summary>
        /// Default items per declaration id; the "Skin" entry is chosen first.
        /// </summary>
        [JsonProperty] public Dictionary<string, List<PawnDefaultData>> Defaults { get; private set; } = default;
        /// <summary>
        /// View id to product id.
        /// </summary>
        [JsonProperty] public Dictionary<string, string> Products { get; private set; } = default;
        [JsonProperty] public Dictionary<string, PawnDeclarationData> Declarations { get; private set; } = default;
        [JsonProperty] public List<PawnAnimationData> Animations { get; private set; } = default;
    }
}
