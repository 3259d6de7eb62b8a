/*
 * JSON record with a city-shared flag and a map from mode name to that mode's slot list.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PawnDeclarationData
    {
        [JsonProperty] public bool IsSharedForCity { get; private set; } = default;
        [JsonProperty] public Dictionary<string, PawnModeData> Modes { get; private set; } = default;
    }
}
