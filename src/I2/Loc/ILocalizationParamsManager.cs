/*
 * Resolves a named parameter to a string value for localized text.
 */
namespace I2.Loc
{
    public interface ILocalizationParamsManager 
    {
        string GetParameterValue(string Param);
    }
}
