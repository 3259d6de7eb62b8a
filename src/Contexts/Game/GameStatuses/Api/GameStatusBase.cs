using System;
using UniRx;

namespace Contexts.Game.GameStatuses.Api
{
    /// <summary>
    /// A level target, condition or lose condition over its level data. Execute subscribes to what
    /// it watches; Finish reports it done once per run.
    /// </summary>
    public abstract class GameStatusBase<TData>
    {
        /// <summary>
        /// Cleared, not disposed, by Terminate, so a restart can subscribe again.
        /// </summary>
        protected CompositeDisposable _disposable = new CompositeDisposable();

        public TData Data { get; set; }

        public bool IsFinished { get; private set; }

        public event Action FinishedEvent;

        public abstract void Execute();

        /// <summary>
        /// Starts watching again from scratch: earlier subscriptions are dropped and the status is
        /// not finished.
        /// </summary>
        public void Restart()
        {
            Terminate();
            IsFinished = false;
            Execute();
        }

        public void Terminate()
        {
            _disposable.Clear();
        }

        protected void Finish()
        {
            if (IsFinished)
                return;

            IsFinished = true;
            FinishedEvent?.Invoke();
        }
    }
}
