/*
 * Declares tutorial tracking by string id, plus a factory that builds a TutorialBaseState for a
 * given TutorialScopes value.
 */
using Contexts.States;
using Kernel.ServiceLocator;
using Types;

namespace Services.Data
{
    public interface ITutorialService : IService
    {
        bool IsTutorialCompleted(string id);

        bool IsTutorialStepExists(string id);

        void CompleteTutorial(string id);

        TutorialBaseState CreateTutorial(TutorialScopes scope);
    }
}
