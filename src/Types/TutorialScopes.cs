/*
 * Scopes passed to ITutorialService.CreateTutorial; Map and Game each have a matching Shared
 * variant.
 */
namespace Types
{
    public enum TutorialScopes
    {
        Map,
        MapShared,
        Game,
        GameShared,
        Shop
    }
}
