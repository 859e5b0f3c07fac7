/*
 * Receiver of per-entity added, changed and removed notifications.
 */
namespace SQLite.Repos
{
    public interface IDatastoreEventsSource
    {
        void RaiseEntityChangedEvent(IEntity entity);

        void RaiseEntityAddedEvent(IEntity entity);

        void RaiseEntityRemovedEvent(IEntity entity);
    }
}
