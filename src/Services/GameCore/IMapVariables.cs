/*
 * A service interface that adds no members to IService.
 */
using Kernel.ServiceLocator;

namespace Services.GameCore
{
    public interface IMapVariables : IService
    {
    }
}
