using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class BoostersData
    {
        /// <summary>
        /// Keyed by booster id; every id a level offers must be present.
        /// </summary>
        [JsonProperty] public Dictionary<string, BoosterData> Boosters { get; private set; } = default;
    }
}
