using UnityEngine;

namespace Kernel.UI
{
    /// <summary>
    /// The body of a FormDialog, made from the prefab named by the dialog's ContentName.
    /// </summary>
    public class FormContent : MonoBehaviour
    {
    }
}
