using Data;

namespace Contexts.Game.GameStatuses.Api
{
    /// <summary>
    /// What loses the level at once when it happens.
    /// </summary>
    public abstract class LevelLoseConditionBase : GameStatusBase<LevelLoseConditionData>
    {
    }
}
