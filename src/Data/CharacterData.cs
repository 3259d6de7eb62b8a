using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class CharacterData
    {
        /// <summary>
        /// Outfit declarations keyed by group id ("Dress", "Shoes" ...).
        /// </summary>
        [JsonProperty] public Dictionary<string, CharDeclarationData> Declarations { get; private set; } = default;
        /// <summary>
        /// Outfit items keyed by equipment id.
        /// </summary>
        [JsonProperty] public Dictionary<string, CharEquipmentData> Equipments { get; private set; } = default;
        [JsonProperty] public CharAppearanceData Appearance { get; private set; } = default;
    }
}
