/*
 * Step to save version 1 that passes common, city and settings JSON through unchanged.
 */
namespace Services.GameCore.Migrations
{
    [Migration(targetVersion: 1)]
    public class Migration_1 : IMigration
    {
        public string Common(string data)
        {
            return data;
        }

        public string City(string data)
        {
            return data;
        }

        public string Settings(string data)
        {
            return data;
        }
    }
}
