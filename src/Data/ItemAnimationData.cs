/*
 * JSON record naming a production and listing the per-skin slot animation settings that go with
 * it.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ItemAnimationData
    {
        [JsonProperty] public string Production { get; private set; } = default;
        [JsonProperty] public List<ItemSkinAnimationData> Skins { get; private set; } = default;
    }
}
