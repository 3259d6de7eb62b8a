using System.Collections;

namespace Kernel.Core
{
    /// <summary>
    /// Found on the KernelApplication's GameObject; the kernel counts as loaded once Configure has
    /// finished.
    /// </summary>
    public interface IKernelConfiguration
    {
        IEnumerator Configure();
    }
}
