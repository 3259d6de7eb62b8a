/*
 * Declares session-wide state: the current context, city, segment, level and attempt, plus flags
 * such as CloudSavesRejected. Every member except SessionId has a public setter, so any holder of
 * this service can change it.
 */
using Contexts.Game;
using Kernel.ServiceLocator;
using Types;

namespace Services.GameCore
{
    public interface IGameInstance : IService
    {
        bool VersionEnabled { get; set; }

        string SessionId { get; }

        int SmartPause { get; set; }

        bool CloudSavesRejected { get; set; }

        ContextId CurrentContext { get; set; }

        string CurrentCity { get; set; }

        int CurrentSegment { get; set; }

        int CurrentLevel { get; set; }

        int CurrentGameAttempt { get; set; }
    }
}
