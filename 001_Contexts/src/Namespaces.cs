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
namespace Kernel.FSM { }
namespace Kernel.Features { }
namespace Kernel.Message { }
namespace Kernel.Utils { }
namespace Kernel.UI.Utils { }
namespace Services.Common { }
namespace Services.Effects { }
namespace Services.Level { }
namespace Services.Analytics.Definitions { }
namespace Services.Analytics.Parameters { }
namespace Contexts.IAP { }
namespace Contexts.Level.Messages { }
namespace Contexts.Map.Contracts { }
namespace Models { }
namespace Stores.Model { }
namespace Stores.Model.Environments { }
namespace UI.Messages { }
namespace UI.Views { }
namespace Utilities.HSM { }
namespace UnityEngine.Rendering { }
namespace UnityEngine.Serialization { }
namespace UnityEngine.Assertions { }
namespace Shared.Data.DataComponents { }
namespace Kernel.ErrorHandling { }
namespace Kernel.Utilities { }
namespace Kernel.UI.Components { }
namespace Kernel.UI.Managers { }
namespace Services.Audio { }
namespace Services.Gui { }
namespace Contexts.Systems { }
namespace Contexts.Cache.States { }
namespace Contexts.Game.Configs { }
namespace Contexts.Game.Messages { }
namespace Contexts.Game.Utils { }
namespace UI.Popups { }
namespace UI.Factories { }
namespace UI.Templates { }
namespace UI.Tutorial { }
namespace UI.Components.Panels { }
namespace UI.Components.Windows { }
namespace Extensions { }
namespace Model.Main { }
namespace Components.Navigation { }
namespace Sirenix.OdinInspector { }

// Types that compiled files name but whose own files Game.csproj does not compile yet (or that no
// file declares yet); declared empty here, these lines go once the real ones compile.
namespace Contexts.Home
{
    public class PlayLevelMessage { }
}
