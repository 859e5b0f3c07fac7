/*
 * A transaction that takes entity notifications, commits, and signals completion.
 */
using System;

namespace SQLite.Repos
{
    public interface ITransaction : IDatastoreEventsSource, IDisposable
    {
        void Commit();

        event EventHandler Completed;
    }
}
