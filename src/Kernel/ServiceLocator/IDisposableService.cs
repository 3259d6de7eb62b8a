namespace Kernel.ServiceLocator
{
    /// <summary>
    /// Marks a scene-scoped service: a scene context registers it again on every load, which
    /// replaces (resets and destroys) the instance of the previous load.
    /// </summary>
    public interface IDisposableService : IService
    {
    }
}
