/*
 * Do-nothing transaction: commit and notifications are ignored, and disposing only raises
 * Completed.
 */
using System;

namespace SQLite.Repos
{
    public class NullTransaction : ITransaction
    {
        /// <summary>
        /// Completed fires on each Dispose call; no commit state is tracked.
        /// </summary>
        public void Dispose() => Completed?.Invoke(this, EventArgs.Empty);

        public void Commit() { }

        public event EventHandler Completed;

        public void RaiseEntityChangedEvent(IEntity entity) { }

        public void RaiseEntityAddedEvent(IEntity entity) { }

        public void RaiseEntityRemovedEvent(IEntity entity) { }
    }
}
