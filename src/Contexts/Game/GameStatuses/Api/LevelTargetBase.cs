using Data;

namespace Contexts.Game.GameStatuses.Api
{
    /// <summary>
    /// What the level asks for; a level whose condition ends is won only if its target succeeded.
    /// </summary>
    public abstract class LevelTargetBase : GameStatusBase<LevelTargetData>
    {
        public abstract bool IsSuccess { get; }
    }
}
