// Namespaces the code names only in using directives; nothing is needed from them.

namespace Configs { }
namespace Security { }
namespace Game { }
namespace Support { }
namespace Stores.Inventory { }
namespace Data.FacadeData { }
namespace Data.MapVariables { }
namespace Data.PlayerSaves.City { }
namespace Data.Reader { }
namespace Services.ABTest { }
namespace Services.Data.Saves { }
namespace Services.GameCore.Prefabs { }
namespace Services.GameState.Impl { }
namespace Services.Logger { }
namespace Services.Reader { }
namespace Services.UI { }
namespace UI.HUD { }
namespace UI.NavigationPanel { }
namespace Kernel.SaveData { }
namespace Kernel.Extensions { }

// Filled by files that Game.csproj does not compile yet; these lines can go once it compiles them.
namespace Contexts.Game { }
namespace UI.Behaviours { }
namespace UI.Components { }
