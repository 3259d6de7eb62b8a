/*
 * Shared base for tutorial state records, holding an id and a class full name string.
 */
using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class TutorialBaseStateData
    {
        [JsonProperty] public string Id { get; private set; } = default;
        [JsonProperty] public string ClassFullName { get; private set; } = default;
    }
}
