// Stand-in for Unity UI (namespaces UnityEngine.UI and UnityEngine.EventSystems): the widgets the
// start path names, as plain components that draw nothing and get no input.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public class Selectable : EventSystems.UIBehaviour { }

    public class Button : Selectable { }
}
