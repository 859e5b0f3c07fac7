/*
 * Holds the database object's monitor for the whole life of a SQLite transaction. Commit only
 * records the outcome, and disposal then commits or rolls back and releases the lock.
 */
using System.Threading;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    public class Transaction : DisposableObject, ITransaction
    {
        private readonly SqlDatabase m_database;
        private bool m_commit;

        public Transaction(SqlDatabase database)
        {
            Check.That<PreCondition>().WithId("710201001208").IsNotNull(database);

            Monitor.Enter(database);
            m_database = database;
            try
            {
                m_database.Connection.BeginTransaction();
            }
            catch
            {
                // If BeginTransaction fails, no instance exists to dispose, so the lock taken
                // above is released here before rethrowing.
                Monitor.Exit(database);
                throw;
            }
        }

        protected override void _DoDispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (m_commit)
                    {
                        m_database.Connection.Commit();
                    }
                    else
                    {
                        m_database.Connection.Rollback();
                    }
                }
                finally
                {
                    // This runs even if Commit or Rollback throws. Monitor.Exit must run on the
                    // thread that constructed this transaction.
                    Monitor.Exit(m_database);
                }
            }
        }

        public void Commit()
        {
            m_commit = true;
        }
    }
}
