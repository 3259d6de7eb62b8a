using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class CharDeclarationData
    {
        /// <summary>
        /// Slots of the declaration keyed by the resource keys its equipments use.
        /// </summary>
        [JsonProperty] public Dictionary<string, CharSlotDeclarationData> Items { get; private set; } = default;
        [JsonProperty] public bool DefaultEquipable { get; private set; } = default;
        /// <summary>
        /// Equipment ids a character may wear by default in this group.
        /// </summary>
        [JsonProperty] public List<string> Defaults { get; private set; } = default;
        [JsonProperty] public bool SimpleAnimations { get; private set; } = default;
    }
}
