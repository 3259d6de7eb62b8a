/*
 * JSON record listing the item ids that make up one level order.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class LevelOrderData
    {
        [JsonProperty] public List<string> Items { get; private set; } = default;
    }
}
