/*
 * Attribute that carries one LevelLoseConditionType; with no AttributeUsage, it fits any target,
 * once per target.
 */
using System;
using Types;

namespace Contexts.Game.GameStatuses.Api
{
    public class GameStatusLevelLoseConditionAttribute : Attribute
    {
        public LevelLoseConditionType Type { get; private set; }

        public GameStatusLevelLoseConditionAttribute(LevelLoseConditionType type)
        {
            Type = type;
        }
    }
}
