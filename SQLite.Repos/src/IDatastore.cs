/*
 * Datastore contract: repository lookup plus transactions and notifications for added, changed and
 * removed entities.
 */
using System;
using UtilsLite;

namespace SQLite.Repos
{
    public interface IDatastore : IRepositoryRegistry
    {
        ITransaction BeginTransaction();

        event EventHandler<EventArgs<IEntity>> EntityChanged;
        event EventHandler<EventArgs<IEntity>> EntityAdded;
        event EventHandler<EventArgs<IEntity>> EntityRemoved;

        ITransaction CurrentTransaction { get; }
    }
}
