using System;

namespace SQLite.Repos
{
    /// <summary>
    /// Opens a transaction on the connection; Commit commits it, Dispose without Commit rolls it
    /// back. Either way Dispose ends with _OnCompleted, which raises Completed.
    /// </summary>
    public abstract class SQLiteTransactionBase : IDisposable
    {
        private readonly ISQLiteConnection m_connection;
        private bool m_committed;
        private bool m_disposed;

        protected SQLiteTransactionBase(ISQLiteConnection connection, IDatastore database)
        {
            m_connection = connection;
            m_connection.BeginTransaction();
        }

        public event EventHandler Completed;

        public void Commit()
        {
            m_connection.Commit();
            m_committed = true;
            _OnCommit();
        }

        public void Dispose()
        {
            if (m_disposed)
            {
                return;
            }

            m_disposed = true;
            if (!m_committed)
            {
                m_connection.Rollback();
                _OnRollback();
            }

            _OnCompleted();
        }

        protected abstract void _OnCommit();

        protected abstract void _OnRollback();

        protected virtual void _OnCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }
    }
}
