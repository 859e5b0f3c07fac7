/*
 * Wraps a BsbPlantData repository so lookups by gateway id go through the shared in-memory map of
 * RepositoryCacheBase. Removal clears the cached entry and then deletes from the wrapped store; no
 * extra index is kept, so both cache hooks do nothing.
 */
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite.Extensions;
namespace BrineNex.Mobile.Repositories.RepoCache
{
  public class BsbPlantDataRepositoryCache :
    RepositoryCacheBase<BsbPlantData>,
    IBsbPlantDataRepository
  {
    public BsbPlantDataRepositoryCache(
      IRepository<BsbPlantData> decoratedObj)
      : base(decoratedObj)
    {
    }
    private IBsbPlantDataRepository _DecoratedObj
    { get { return (IBsbPlantDataRepository)m_decoratedObj; } }
    protected override void _DoRemoveFromCache(BsbPlantData entity)
    {}
    protected override void _DoAddToCache(BsbPlantData entity)
    {}
    public bool Remove(string gatewayId)
    {
      // The cached entry goes first so a later TryGet or Get cannot return the deleted item from
      // memory.
      m_dictionary.TryRemove(gatewayId);
      return _DecoratedObj.Remove(gatewayId);
    }
    public new BsbPlantData TryGet(string gatewayId)
    {
      return base.TryGet(gatewayId);
    }
    public new BsbPlantData Get(string gatewayId)
    {
      return base.Get(gatewayId);
    }
  }
}
