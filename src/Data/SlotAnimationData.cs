/*
 * JSON record for animating one slot by id, with a color string and an alpha duration.
 */
using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class SlotAnimationData
    {
        [JsonProperty] public string Id { get; private set; } = default;
        [JsonProperty] public string Color { get; private set; } = default;
        [JsonProperty] public float AlphaDuration { get; private set; } = default;
    }
}
