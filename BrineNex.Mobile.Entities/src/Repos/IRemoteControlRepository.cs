/*
 * Adds two lookups of a plant's remote control row by gateway id.
 */
using SQLite.Repos;

namespace BrineNex.Mobile.Entities.Repos
{
    public interface IRemoteControlRepository : IRepository<RemoteControl>
    {
        RemoteControl TryGet(string gatewayId);
        RemoteControl Get(string gatewayId);
    }
}
