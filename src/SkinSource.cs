/// <summary>
/// Three skin source options, Default, NotDefault and All, numbered 0 to 2.
/// </summary>
public enum SkinSource
{
    Default, NotDefault, All
}
