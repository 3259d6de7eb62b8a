/// <summary>
/// Form layer names whose values equal their member names. ScreenBlocker and Tutorial repeat the
/// same strings found in FormNames.
/// </summary>
public static class FormLayerNames
{
    public const string Elements = "Elements";
    public const string Default = "Default";
    public const string ElementsTop = "ElementsTop";
    public const string TopMost = "TopMost";
    public const string Tutorial = "Tutorial";
    public const string ScreenBlocker = "ScreenBlocker";
}
