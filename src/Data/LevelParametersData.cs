/*
 * JSON record of per-level settings: target, condition, lose condition, character spawning limits
 * and toggles, and difficulty.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using Utilities;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class LevelParametersData
    {
        [JsonProperty] public LevelTargetData Target { get; private set; } = default;
        /// <summary>
        /// LevelData's deserialization callback reads Target.Type and Condition.Type, so both must
        /// be present in the JSON or that callback dereferences null.
        /// </summary>
        [JsonProperty] public LevelConditionData Condition { get; private set; } = default;
        [JsonProperty] public LevelLoseConditionData LoseCondition { get; private set; } = default;
        [JsonProperty] public bool DisableCharactersProgress { get; private set; } = default;
        [JsonProperty] public bool DisableDangerProgress { get; private set; } = default;
        [JsonProperty] public bool DisableCharactersLeaving { get; private set; } = default;
        [JsonProperty] public int MaxCharactersOnScene { get; private set; } = default;
        [JsonProperty] public List<int> CreateCharactersSequence { get; private set; } = default;
        /// <summary>
        /// Starts as a range built from the Consts character bounds, so a level that omits it keeps
        /// those bounds; IntervalCharacters below works the same way with the wait bounds.
        /// </summary>
        [JsonProperty] public Range<int> CreateCharacters { get; private set; } = new Range<int>(Consts.Game.Character.CreateMin, Consts.Game.Character.CreateMax);
        [JsonProperty] public Range<float> IntervalCharacters { get; private set; } = new Range<float>(Consts.Game.Character.NormalWaitMin, Consts.Game.Character.NormalWaitMax);
        [JsonProperty] public float Difficulty { get; private set; } = default;
    }
}
