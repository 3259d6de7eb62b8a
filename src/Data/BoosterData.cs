using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class BoosterData
    {
        /// <summary>
        /// In gold.
        /// </summary>
        [JsonProperty] public int Price { get; private set; } = default;
        /// <summary>
        /// How much the booster gives, e.g. the likes shown for ExtraLikes.
        /// </summary>
        [JsonProperty] public int Efficiency { get; private set; } = default;
    }
}
