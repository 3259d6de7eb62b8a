namespace UI.Components
{
    /// <summary>
    /// The one selector shared by every copy of a station: it stays on screen, and each press on
    /// an icon answers its product id (a press elsewhere answers null, which its owner ignores).
    /// </summary>
    public class UISharedSelector : UISelector
    {
    }
}
