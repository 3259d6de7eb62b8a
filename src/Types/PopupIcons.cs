/*
 * A single-member enum; Energy is 0, so it is also the default value.
 */
namespace Types
{
    public enum PopupIcons
    {
        Energy
    }
}
