/*
 * Registers as the IMapVariables singleton; its lifecycle hooks are empty, so it keeps no state
 * and does no work.
 */
using Kernel.ServiceLocator;
using Services.Data;
using Services.GameCore.Prefabs;
using UI;
using Utilities;
using Game;
using Data.MapVariables;
using Types;
using UI.HUD;
using Data.PlayerSaves;
using Data.FacadeData;
using Services.ABTest;

namespace Services.GameCore
{
    [RegisterSingleton(typeof(IMapVariables))]
    public class MapVariables : IMapVariables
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
