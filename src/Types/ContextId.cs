/*
 * Lists the top-level contexts. Values are implicit, 0 for Kernel through 6 for PlainMap in
 * declaration order, so reordering the members changes their numbers.
 */
namespace Types
{
    public enum ContextId
    {
        Kernel,
        Map,
        Game,
        Lobby,
        Home,
        Shop,
        PlainMap,
    }
}
