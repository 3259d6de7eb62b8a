/*
 * Lets an object expose its localization source data, which can be read or replaced.
 */
namespace I2.Loc
{
    public interface ILanguageSource
    {
        LanguageSourceData SourceData { get; set; }
    }
}
