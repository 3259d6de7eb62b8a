namespace Kernel.ServiceLocator
{
    /// <summary>
    /// A service kept by the Locator. Awake runs once after registration (again after Reset), Reset
    /// drops what Awake set up, Destroy runs when the service is dropped.
    /// </summary>
    public interface IService
    {
        void Awake();

        void Destroy();

        void Reset();
    }
}
