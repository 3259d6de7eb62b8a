/*
 * The slots that one colour, skin or hair, is applied to.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class CharColorSlotsData
    {
        [JsonProperty] public List<CharSlotDeclarationData> Items { get; private set; } = default;
    }
}
