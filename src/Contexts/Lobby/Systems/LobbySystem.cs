/*
 * Service with empty Awake, Destroy and Reset hooks; it holds no state.
 */
using Kernel.ServiceLocator;

namespace Contexts.Lobby.Systems
{
    public class LobbySystem : IDisposableService
    {
        public void Awake()
        {
        }

        public void Destroy()
        {
        }

        public void Reset()
        {
        }
    }
}
