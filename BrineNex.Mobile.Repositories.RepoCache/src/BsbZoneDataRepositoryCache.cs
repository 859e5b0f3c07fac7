/*
 * Caches BsbZoneData under the composite key from BsbZoneData.MakeKey, so gateway id plus zone
 * number map onto the base class's single primary-key lookups. Per-gateway lists from Where are
 * never cached and always come from the wrapped repository.
 */
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite.Extensions;
namespace BrineNex.Mobile.Repositories.RepoCache
{
  public class BsbZoneDataRepositoryCache :
    RepositoryCacheBase<BsbZoneData>,
    IBsbZoneDataRepository
  {
    public BsbZoneDataRepositoryCache(
      IRepository<BsbZoneData> decoratedObj)
      : base(decoratedObj)
    {
    }
    private IBsbZoneDataRepository _DecoratedObj
    { get { return (IBsbZoneDataRepository)m_decoratedObj; } }
    protected override void _DoRemoveFromCache(BsbZoneData entity)
    {}
    protected override void _DoAddToCache(BsbZoneData entity)
    {}
    public void Remove(string gatewayId, int zoneNumber)
    {
      // The key must be built exactly as TryGet and Get build it, or the stale cached entry would
      // survive the removal.
      m_dictionary.TryRemove(BsbZoneData.MakeKey(gatewayId, zoneNumber));
      _DecoratedObj.Remove(gatewayId, zoneNumber);
    }
    public System.Collections.Generic.IList<BsbZoneData> Where(string gatewayId)
    {
      return _DecoratedObj.Where(gatewayId);
    }
    public BsbZoneData TryGet(string gatewayId, int zoneNumber)
    { return TryGet(BsbZoneData.MakeKey(gatewayId, zoneNumber)); }
    
    public BsbZoneData Get(string gatewayId, int zoneNumber)
    { return Get(BsbZoneData.MakeKey(gatewayId, zoneNumber)); }
  }
}
