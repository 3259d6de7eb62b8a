/*
 * JSON record holding the list of replace rules for one table part.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class TablePartData
    {
        [JsonProperty] public List<TablePartReplaceRuleData> ReplaceRules { get; private set; } = default;
    }
}
