/*
 * JSON record holding the slot names used by one pawn mode.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PawnModeData
    {
        [JsonProperty] public List<string> Slots { get; private set; } = default;
    }
}
