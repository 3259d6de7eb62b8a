/*
 * Attribute that holds one LevelTargetType, given to the constructor and read back through Type.
 */
using System;
using Types;

namespace Contexts.Game.GameStatuses.Api
{
    public class GameStatusLevelTargetAttribute : Attribute
    {
        public LevelTargetType Type { get; private set; }

        public GameStatusLevelTargetAttribute(LevelTargetType type)
        {
            Type = type;
        }
    }
}
