/*
 * Deactivates its own GameObject during Awake, ahead of default-order scripts.
 */
using UnityEngine;

namespace Kernel.Core
{
    [DefaultExecutionOrder(order: -1000)]
    public class SceneRoot : MonoBehaviour
    {
        protected void Awake()
        {
            this.gameObject.SetActive(false);
        }
    }

}
