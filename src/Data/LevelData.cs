using System.Collections.Generic;
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Types;
using Utilities;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class LevelData
    {
        [JsonProperty] public LevelParametersData Parameters { get; private set; } = default;
        [JsonProperty] public List<UnlockData> Unlocks { get; private set; } = default;
        [JsonProperty] public List<LevelOrderData> Orders { get; private set; } = default;
        [JsonProperty] public List<RewardData> Rewards { get; private set; } = default;
        /// <summary>
        /// Keyed by offer type, one product-id list per key; built partly from JSON and partly in
        /// OnDeserialized.
        /// </summary>
        [JsonProperty] public Dictionary<BoosterOfferTypes, List<string>> Boosters { get; private set; } = default;

        /// <summary>
        /// Starts the collections empty so a level whose JSON omits them still has non-null lists;
        /// a JSON value replaces them.
        /// </summary>
        public LevelData()
        {
            Unlocks = new List<UnlockData>();
            Rewards = new List<RewardData>();
            Boosters = new Dictionary<BoosterOfferTypes, List<string>>();
        }

        /// <summary>
        /// Runs after all properties are filled, so Parameters, Target and Condition must be
        /// present in the JSON or this throws a NullReferenceException.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            // Only a Likes target adds a BeforeLevel offer; other target types add nothing here.
            switch (Parameters.Target.Type)
            {
                case LevelTargetType.Likes:
                    // Dictionary.Add throws if the JSON already listed a BeforeLevel offer for
                    // this level.
                    Boosters.Add(BoosterOfferTypes.BeforeLevel, new List<string>() { "ExtraLikes" });
                    break;
            }

            // Characters and Time conditions each add matching OnFail and OnLevel offers; other
            // condition types leave them unset.
            switch (Parameters.Condition.Type)
            {
                case LevelConditionType.Characters:
                    // Add throws on a duplicate key, so the JSON must not also define OnFail or
                    // OnLevel for these conditions.
                    Boosters.Add(BoosterOfferTypes.OnFail, new List<string>() { "ExtraClients" });
                    Boosters.Add(BoosterOfferTypes.OnLevel, new List<string>() { "ExtraClients" });
                    break;

                case LevelConditionType.Time:
                    Boosters.Add(BoosterOfferTypes.OnFail, new List<string>() { "ExtraTime" });
                    Boosters.Add(BoosterOfferTypes.OnLevel, new List<string>() { "ExtraTime" });
                    break;
            }
        }
    }
}
