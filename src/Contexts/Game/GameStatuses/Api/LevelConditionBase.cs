using Components;
using Data;
using Managers;

namespace Contexts.Game.GameStatuses.Api
{
    /// <summary>
    /// What ends the level (time, characters or orders running out). FailedId names the condition
    /// for the hint shown when the level is lost on it, FailedIdentity the HUD icon it points at.
    /// </summary>
    public abstract class LevelConditionBase : GameStatusBase<LevelConditionData>
    {
        public string FailedId => Data.Type.ToString();

        public Identity FailedIdentity => IdentityManager.GetIdentity("UI_GameHUD", "ConditionIcon");
    }
}
