/*
 * Caches single Zone records by Zone.MakeKey in the base map and also caches the per-gateway list
 * returned by Where. The list for a gateway is dropped when the datastore reports any Zone event
 * for that gateway, or when the base class evicts a Zone of that gateway. Datastore events do not
 * touch the single-record map.
 */
using System.Collections.Generic;
using System.Linq;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Collections;
using UtilsLite.Extensions;
namespace BrineNex.Mobile.Repositories.RepoCache
{
  public class ZoneRepositoryCache : RepositoryCacheBase<Zone>,
    IZoneRepository
  {
    /// <summary>
    /// Holds cloned arrays per gateway id, so later changes to returned lists do not reach the
    /// cache.
    /// </summary>
    private readonly IConcurrentMap<string, IList<Zone>> m_whereMap
      = MapFactory.@_.Create<string, IList<Zone>>();

    public ZoneRepositoryCache(IRepository<Zone> decoratedObj)
      : base(decoratedObj)
    {
      Database.EntityAdded += _Handle_Database_EntityChanged;
      Database.EntityChanged += _Handle_Database_EntityChanged;
      Database.EntityRemoved += _Handle_Database_EntityChanged;
    }

    // do not allow storing stale Zones
    private void _Handle_Database_EntityChanged(
      object sender, EventArgs<IEntity> e)
    {
      var entity = e.Value as Zone;
      if (entity != null)
      { m_whereMap.TryRemove(entity.GatewayId); }
    }

    private IZoneRepository _DecoratedObj
    { get { return (IZoneRepository)m_decoratedObj; } }
    protected override void _DoRemoveFromCache(Zone entity)
    {
      m_whereMap.TryRemove(entity.GatewayId);
    }
    protected override void _DoAddToCache(Zone entity)
    {
    }
    public void Remove(string gatewayId, int zoneNumber)
    {
      m_dictionary.TryRemove(Zone.MakeKey(gatewayId, zoneNumber));
      _DecoratedObj.Remove(gatewayId, zoneNumber);
    }

    public IList<Zone> Where(string gatewayId)
    {
      var zonesOpt = m_whereMap.Get(gatewayId);
      if (zonesOpt.IsDefined)
      {
        // Each hit returns fresh clones, so callers cannot alter the items in the stored array.
        return zonesOpt.Value.Select(
          x => x.CloneMe()).ToArray();
      }
      var zones = _DecoratedObj.Where(gatewayId);
      m_whereMap.AddOrUpdate(gatewayId, zones.Select(
        x => x.CloneMe()).ToArray());
      // The caller receives the wrapped repository's own list, while the cache keeps separate
      // clones.
      return zones;
    }
    
    public Zone TryGet(string gatewayId, int zoneNumber)
    {
      return TryGet(Zone.MakeKey(gatewayId, zoneNumber));
    }
    public Zone Get(string gatewayId, int zoneNumber)
    {
      return Get(Zone.MakeKey(gatewayId, zoneNumber));
    }
  }
}
