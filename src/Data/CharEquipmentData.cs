using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class CharEquipmentData
    {
        /// <summary>
        /// Id of the declaration the item belongs to.
        /// </summary>
        [JsonProperty] public string Declaration { get; private set; } = default;
        /// <summary>
        /// Slot key of the declaration to the Resources path of a SpriteRenderer prefab.
        /// </summary>
        [JsonProperty] public Dictionary<string, string> Resources { get; private set; } = default;
    }
}
