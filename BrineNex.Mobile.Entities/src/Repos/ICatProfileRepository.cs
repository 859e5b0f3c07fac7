/*
 * Adds two single-row lookups and a removal of a profile, keyed by gateway id.
 */
using SQLite.Repos;

namespace BrineNex.Mobile.Entities.Repos
{
    public interface ICatProfileRepository : IRepository<CatProfile>
    {
        CatProfile TryGet(string gatewayId);
        CatProfile Get(string gatewayId);
        bool Remove(string gatewayId);
    }
}
