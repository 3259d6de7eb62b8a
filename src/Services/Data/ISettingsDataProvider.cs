/*
 * Declares music and sound toggles, each a settable bool paired with an Action<bool> event.
 */
using System;
using Kernel.ServiceLocator;

namespace Services.Data
{
    public interface ISettingsDataProvider : IService
    {
        event Action<bool> MusicEnabledChanged;
        event Action<bool> SoundsEnabledChanged;

        bool IsMusicEnabled { get; set; }

        bool IsSoundsEnabled { get; set; }
    }
}
