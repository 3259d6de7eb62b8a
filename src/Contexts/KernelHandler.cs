/*
 * Kernel lifecycle callbacks: initialization and load do nothing, while reset and destroy pass
 * straight to the service locator's Reset and Destroy.
 */
using Kernel.Core;
using Kernel.HSM;
using Kernel.ServiceLocator;

namespace Contexts
{
    public class KernelHandler : UnityEngine.MonoBehaviour, IKernelHandler
    {
        public void KernelInitialized()
        {
        }

        public void KernelLoaded()
        {
        }

        public void KernelReset()
        {
            Locator.Reset();
        }

        public void KernelDestroy()
        {
            Locator.Destroy();
        }
    }
}
