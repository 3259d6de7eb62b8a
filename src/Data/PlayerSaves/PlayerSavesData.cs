/*
 * Root player save holding common, city and settings parts, each created in the constructor so
 * that a new save has no null part.
 */
using Newtonsoft.Json;

namespace Data.PlayerSaves
{
    public class PlayerSavesData
    {
        [JsonProperty] public CommonData Common { get; set; } = default;
        [JsonProperty] public CityData City { get; set; } = default;
        [JsonProperty] public SettingsData Settings { get; set; } = default;

        public PlayerSavesData()
        {
            Common = new CommonData();
            City = new CityData();
            Settings = new SettingsData();
        }
    }
}
