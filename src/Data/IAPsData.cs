/*
 * The store products; the list starts empty, not null, when the JSON omits it.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class IAPsData
    {
        [JsonProperty] public List<IAPData> IAPs { get; private set; } = new List<IAPData>();
    }
}
