/*
 * Step to save version 2 that ignores the incoming JSON and returns freshly serialized default
 * CommonData, CityData and SettingsData, so earlier saves are reset to defaults.
 */
using Data.PlayerSaves;

namespace Services.GameCore.Migrations
{
    [Migration(targetVersion: 2)]
    public class Migration_2 : IMigration
    {
        public string Common(string data)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(new CommonData());
        }

        public string City(string data)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(new CityData());
        }

        public string Settings(string data)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(new SettingsData());
        }
    }
}
