/*
 * Two modes for using a holder: as an order or as a component.
 */
namespace Contexts.Game.Components
{
    public enum HolderUseModes
    {
        Order,
        Component
    }
}
