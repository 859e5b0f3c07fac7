/*
 * Caches ZoneData under ZoneData.MakeKey of gateway id and zone number. An entry is evicted when
 * the datastore reports an added, changed or removed DataItem for a non-zero zone. This mirrors
 * the plant-level cache, which reacts only to zone 0, so a DataItem event evicts from only one of
 * the two.
 */
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Extensions;
namespace BrineNex.Mobile.Repositories.RepoCache
{
  public class ZoneDataRepositoryCache : RepositoryCacheBase<ZoneData>,
    IZoneDataRepository
  {
    public ZoneDataRepositoryCache(IRepository<ZoneData> decoratedObj)
      : base(decoratedObj)
    {
      decoratedObj.Database.EntityAdded += _Handle_Database_EntityChanged;
      decoratedObj.Database.EntityChanged += _Handle_Database_EntityChanged;
      decoratedObj.Database.EntityRemoved += _Handle_Database_EntityChanged;
    }

    // do not allow storing stale ZoneData
    private void _Handle_Database_EntityChanged(object sender, EventArgs<IEntity> e)
    {
      // The variable holds any DataItem, not just plant data; other entity types are ignored.
      var plantData = e.Value as DataItem;
      if (plantData != null)
      {
        if (plantData.Zone == 0)
        { return; }

        // For example, gateway "G1" zone 2 evicts the key MakeKey("G1", 2), which is the same key
        // that TryGet("G1", 2) fills.
        var key = ZoneData.MakeKey(plantData.GatewayId, plantData.Zone);
        m_dictionary.TryRemove(key);
      }
    }
    
    private IZoneDataRepository _DecoratedObj
    { get { return (IZoneDataRepository)m_decoratedObj; } }
    protected override void _DoRemoveFromCache(ZoneData entity)
    {}
    protected override void _DoAddToCache(ZoneData entity)
    {}
    public void Remove(string gatewayId, int zoneNumber)
    {
      m_dictionary.TryRemove(ZoneData.MakeKey(gatewayId, zoneNumber));
      _DecoratedObj.Remove(gatewayId, zoneNumber);
    }

    public ZoneData GetOrDefault(string gatewayId, int zoneNumber)
    {
      // Bypasses the cache, so defaults are never stored.
      return _DecoratedObj.GetOrDefault(gatewayId, zoneNumber);
    }
    public System.Collections.Generic.IList<ZoneData> Where(string gatewayId)
    {
      return _DecoratedObj.Where(gatewayId);
    }
    public ZoneData TryGet(string gatewayId, int zoneNumber)
    { return TryGet(ZoneData.MakeKey(gatewayId, zoneNumber)); }
    
    public ZoneData Get(string gatewayId, int zoneNumber)
    {  return Get(ZoneData.MakeKey(gatewayId, zoneNumber)); }
  }
}
