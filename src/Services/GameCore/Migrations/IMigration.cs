/*
 * Declares one migration step for save data as three string-to-string transforms, one each for the
 * common, city and settings save text.
 */
namespace Services.GameCore.Migrations
{
    public interface IMigration
    {
        string Common(string data);

        string City(string data);

        string Settings(string data);
    }
}
