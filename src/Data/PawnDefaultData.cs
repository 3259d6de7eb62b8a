/*
 * JSON record for a pawn's default look, holding its id, a skin name and a list of color strings.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PawnDefaultData
    {
        [JsonProperty] public string Id { get; private set; } = default;
        [JsonProperty] public string Skin { get; private set; } = default;
        [JsonProperty] public List<string> Colors { get; private set; } = default;
    }
}
