using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class CharRaceEquipmentData
    {
        /// <summary>
        /// Race parts keyed by id: "Head", "Eyelid", "EyelidClose", "EyelidSadness".
        /// </summary>
        [JsonProperty] public Dictionary<string, CharEquipmentData> Equipments { get; private set; } = default;
    }
}
