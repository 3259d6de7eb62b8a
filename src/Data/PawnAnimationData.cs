/*
 * JSON record describing one pawn animation by type and name, with looping, packet and time scale
 * settings.
 */
using Newtonsoft.Json;

using Types;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PawnAnimationData
    {
        [JsonProperty] public PawnAnimationTypes Type { get; private set; } = default;
        [JsonProperty] public string Name { get; private set; } = default;
        [JsonProperty] public bool Loop { get; private set; } = default;
        [JsonProperty] public bool Packet { get; private set; } = default;
        /// <summary>
        /// Starts at 1.0 rather than 0, so an entry without a time scale keeps that value.
        /// </summary>
        [JsonProperty] public float TimeScale { get; private set; } = 1.0f;
    }
}
