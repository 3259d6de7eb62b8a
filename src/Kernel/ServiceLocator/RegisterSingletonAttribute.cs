using System;

namespace Kernel.ServiceLocator
{
    /// <summary>
    /// Marks a class that Locator.RegisterSingletons creates once and registers under ServiceType.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class RegisterSingletonAttribute : Attribute
    {
        public RegisterSingletonAttribute(Type serviceType)
        {
            ServiceType = serviceType;
        }

        public Type ServiceType { get; }
    }
}
