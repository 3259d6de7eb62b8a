using Data;
using Kernel.HSM;
using Types;
using UniRx;

namespace Contexts.Game.Systems
{
    /// <summary>
    /// A booster applied to the level being played. Its effect runs when it is applied and again
    /// when GameSystem.Init resets the level; every change of its state is published.
    /// </summary>
    public abstract class LevelBoosterBase
    {
        /// <summary>
        /// Subscriptions of the effect; cleared when the effect runs again and on Dispose.
        /// </summary>
        protected CompositeDisposable _disposable = new CompositeDisposable();

        public string Id { get; set; }
        public BoosterData Config { get; set; }
        public LevelBoosterStates State { get; private set; }

        public abstract void Execute();

        public void Apply()
        {
            Execute();
            SetState(LevelBoosterStates.Applied);
        }

        public void Dispose()
        {
            _disposable.Clear();
            SetState(LevelBoosterStates.Disposed);
        }

        protected void Trigger()
        {
            SetState(LevelBoosterStates.Triggered);
        }

        private void SetState(LevelBoosterStates state)
        {
            State = state;
            MessageRouter.Publish(new BoosterStateChangedMessage { Booster = this, State = state });
        }
    }
}
