/*
 * JSON record mapping item keys to their production and per-skin animation data.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ProductionAnimationData
    {
        [JsonProperty] public Dictionary<string, ItemAnimationData> Items { get; private set; } = default;
    }
}
