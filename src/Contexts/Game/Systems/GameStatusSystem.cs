using System;
using System.Linq;
using Contexts.Game.GameStatuses.Api;
using Data;
using Kernel.ServiceLocator;

namespace Contexts.Game.Systems
{
    /// <summary>
    /// Makes the level's target, condition and (optional) lose condition from the classes marked
    /// with the GameStatus attribute of the level's types, and starts them.
    /// </summary>
    public class GameStatusSystem : IDisposableService
    {
        public LevelTargetBase LevelTarget { get; private set; }
        public LevelConditionBase LevelCondition { get; private set; }
        /// <summary>
        /// Null when the level has no lose condition.
        /// </summary>
        public LevelLoseConditionBase LevelLoseCondition { get; private set; }

        public void Awake()
        {
        }

        public void Destroy()
        {
        }

        public void Reset()
        {
        }

        public void Run(LevelParametersData parameters)
        {
            LevelTarget = Create<LevelTargetBase, GameStatusLevelTargetAttribute>(a => a.Type == parameters.Target.Type);
            LevelTarget.Data = parameters.Target;

            LevelCondition = Create<LevelConditionBase, GameStatusLevelConditionAttribute>(a => a.Type == parameters.Condition.Type);
            LevelCondition.Data = parameters.Condition;

            LevelLoseCondition = null;
            if (parameters.LoseCondition != null)
            {
                LevelLoseCondition = Create<LevelLoseConditionBase, GameStatusLevelLoseConditionAttribute>(a => a.Type == parameters.LoseCondition.Type);
                LevelLoseCondition.Data = parameters.LoseCondition;
            }
        }

        /// <summary>
        /// Starts the three afresh; called when play starts and when it resumes after a loss.
        /// </summary>
        public void Restart()
        {
            LevelTarget.Restart();
            LevelCondition.Restart();
            LevelLoseCondition?.Restart();
        }

        private static T Create<T, TAttribute>(Func<TAttribute, bool> match) where TAttribute : Attribute
        {
            var type = typeof(GameStatusSystem).Assembly.GetTypes()
                .Where(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract)
                .First(t => t.GetCustomAttributes(typeof(TAttribute), false).Cast<TAttribute>().Any(match));
            return (T)Activator.CreateInstance(type);
        }
    }
}
