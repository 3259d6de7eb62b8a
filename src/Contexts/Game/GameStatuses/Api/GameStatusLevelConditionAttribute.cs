/*
 * Attribute that tags code with one LevelConditionType, set by its constructor and unchangeable
 * afterwards.
 */
using System;
using Types;

namespace Contexts.Game.GameStatuses.Api
{
    public class GameStatusLevelConditionAttribute : Attribute
    {
        public LevelConditionType Type { get; private set; }

        public GameStatusLevelConditionAttribute(LevelConditionType type)
        {
            Type = type;
        }
    }
}
