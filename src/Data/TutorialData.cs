/*
 * JSON root of tutorial config: map, game and shop state lists, each typed to its own subclass of
 * the base state, and steps keyed by string.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class TutorialData
    {
        [JsonProperty] public List<TutorialMapStateData> MapStates { get; private set; } = default;
        [JsonProperty] public List<TutorialGameStateData> GameStates { get; private set; } = default;
        [JsonProperty] public List<TutorialShopStateData> ShopStates { get; private set; } = default;
        [JsonProperty] public Dictionary<string, TutorialStepData> Steps { get; private set; } = default;
    }
}
