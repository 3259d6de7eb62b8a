/*
 * Tutorial state that adds a segment index and a level index to the base id and class name.
 */
using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class TutorialGameStateData : TutorialBaseStateData
    {
        [JsonProperty] public int SegmentIndex { get; private set; } = default;
        [JsonProperty] public int LevelIndex { get; private set; } = default;
    }
}
