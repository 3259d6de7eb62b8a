/*
 * JSON record for one tutorial step, holding a main pointer, an extra pointer, a bubble, an arrow
 * and a Global flag.
 */
using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class TutorialStepData
    {
        [JsonProperty] public TutorialPointerData Pointer { get; private set; } = default;
        /// <summary>
        /// Same type as Pointer, so a step can place two pointers independently.
        /// </summary>
        [JsonProperty] public TutorialPointerData PointerExtra { get; private set; } = default;
        [JsonProperty] public TutorialBubbleData Bubble { get; private set; } = default;
        [JsonProperty] public TutorialArrowData Arrow { get; private set; } = default;
        [JsonProperty] public bool Global { get; private set; } = default;
    }
}
