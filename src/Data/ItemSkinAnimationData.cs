/*
 * JSON record, identified by a skin id, that holds the slot animation entries for that skin.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ItemSkinAnimationData
    {
        [JsonProperty] public string Id { get; private set; } = default;
        [JsonProperty] public List<SlotAnimationData> Slots { get; private set; } = default;
    }
}
