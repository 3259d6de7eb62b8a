using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    /// <summary>
    /// The body: race parts (head, eyelids) and the slots tinted with the skin and hair colours.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CharAppearanceData
    {
        [JsonProperty] public Dictionary<string, CharDeclarationData> Declarations { get; private set; } = default;
        [JsonProperty] public Dictionary<string, CharRaceEquipmentData> Races { get; private set; } = default;
        [JsonProperty] public CharColorSlotsData Skin { get; private set; } = default;
        [JsonProperty] public CharColorSlotsData Hairs { get; private set; } = default;
    }
}
