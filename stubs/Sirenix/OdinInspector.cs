// Stand-in for Odin Inspector (namespace Sirenix.OdinInspector), an editor plug-in: the game's
// code only imports the namespace; it holds one internal type, as a namespace reaches another
// assembly only through a type.
namespace Sirenix.OdinInspector { internal static class Imported { } }
