using System;

namespace Kernel.ServiceLocator
{
    /// <summary>
    /// Marks a static field that Locator.InjectStaticFields sets to the service registered for the
    /// field's type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class StaticInjectAttribute : Attribute
    {
    }
}
