using Newtonsoft.Json;

using Types;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class CharSlotDeclarationData
    {
        /// <summary>
        /// The view (front or side) the slot belongs to.
        /// </summary>
        [JsonProperty] public CharacterEquipMode Mode { get; private set; } = default;
        /// <summary>
        /// Spine slot name.
        /// </summary>
        [JsonProperty] public string Slot { get; private set; } = default;
        /// <summary>
        /// Template attachment in the skeleton's "default" skin.
        /// </summary>
        [JsonProperty] public string Attachment { get; private set; } = default;
    }
}
