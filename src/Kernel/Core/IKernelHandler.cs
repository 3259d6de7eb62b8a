namespace Kernel.Core
{
    /// <summary>
    /// Found on the KernelApplication's GameObject; told about the kernel's lifecycle.
    /// </summary>
    public interface IKernelHandler
    {
        /// <summary>
        /// Before Configure starts.
        /// </summary>
        void KernelInitialized();

        /// <summary>
        /// After Configure has finished.
        /// </summary>
        void KernelLoaded();

        /// <summary>
        /// When the kernel is torn down, before KernelDestroy.
        /// </summary>
        void KernelReset();

        void KernelDestroy();
    }
}
