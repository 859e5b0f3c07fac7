/*
 * Transaction that buffers entity notifications instead of raising them. It replays them on the
 * datastore at commit and discards them on rollback.
 */
using System;
using System.Collections.Generic;
using UtilsLite.Extensions;

namespace SQLite.Repos
{
    public class SQLiteTransaction : SQLiteTransactionBase, ITransaction
    {
        private readonly IDatastore m_database;

        /// <summary>
        /// Kept per kind, so replay is grouped: all adds first, then all changes, then all
        /// removals, each in call order.
        /// </summary>
        private readonly List<IEntity> m_addedList = new List<IEntity>();
        private readonly List<IEntity> m_changedList = new List<IEntity>();
        private readonly List<IEntity> m_removedList = new List<IEntity>();

        public SQLiteTransaction(ISQLiteConnection connection, IDatastore database)
            : base(connection, database)
        {
            m_database = database;
        }

        public void RaiseEntityAddedEvent(IEntity entity)
        {
            m_addedList.Add(entity);
        }

        public void RaiseEntityChangedEvent(IEntity entity)
        {
            m_changedList.Add(entity);
        }

        public void RaiseEntityRemovedEvent(IEntity entity)
        {
            m_removedList.Add(entity);
        }

        protected override void _OnCommit()
        {
            // If the datastore is not an events source, the buffered notifications are dropped
            // without being raised.
            var src = m_database as IDatastoreEventsSource;
            if (src != null)
            {
                m_addedList.Each(x => src.RaiseEntityAddedEvent(x));
                m_changedList.Each(x => src.RaiseEntityChangedEvent(x));
                m_removedList.Each(x => src.RaiseEntityRemovedEvent(x));
            }

            // Cleared after replay so a later commit cannot raise the same notifications twice.
            m_addedList.Clear();
            m_changedList.Clear();
            m_removedList.Clear();
        }

        protected override void _OnRollback()
        {
            m_addedList.Clear();
            m_changedList.Clear();
            m_removedList.Clear();
        }

        void ITransaction.Commit()
        {
            // Explicit interface members forward to the inherited Commit and Completed.
            Commit();
        }

        event EventHandler ITransaction.Completed
        {
            add { Completed += value; }
            remove { Completed -= value; }
        }
    }
}
