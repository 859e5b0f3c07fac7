/*
 * Caches Plant records by gateway id through the base map and keeps a second map from gateway
 * serial to the same entity. The base class's add and remove hooks keep the serial map in step
 * with the primary map.
 */
using System.Collections.Generic;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite.Collections;
using UtilsLite.Extensions;
namespace BrineNex.Mobile.Repositories.RepoCache
{
  public class PlantRepositoryCache : RepositoryCacheBase<Plant>,
    IPlantRepository
  {
    /// <summary>
    /// Built from the static MapFactory when the instance is created, so that factory must hold a
    /// value before any instance exists.
    /// </summary>
    private readonly IConcurrentMap<string, Plant> m_serialMap
      = MapFactory.@_.Create<string, Plant>();

    public PlantRepositoryCache(
      IRepository<Plant> plantRepository)
      : base(plantRepository)
    { }
    private IPlantRepository _DecoratedObj
    { get { return (IPlantRepository)m_decoratedObj; } }
    public new Plant TryGet(string gatewayId)
    {
      return base.TryGet(gatewayId);
    }

    public new Plant Get(string gatewayId)
    {
      return base.Get(gatewayId);
    }

    public Plant TryGetBySerial(string gatewaySerial)
    {
      var plant = m_serialMap.Get(gatewaySerial);
      if (plant.IsDefined)
      { return plant.Value.CloneMe(); }
      var refPlant = _DecoratedObj.TryGetBySerial(gatewaySerial);
      // Only the serial map is filled here; a lookup by serial does not populate the gateway-id
      // map.
      _SafeAddToCache(refPlant);
      return refPlant == null ? null : refPlant.CloneMe();
    }
    public IList<Plant> OwnedBy(string userName)
    {
      return _DecoratedObj.OwnedBy(userName);
    }
    protected override void _DoAddToCache(Plant entity)
    {
      m_serialMap.AddOrUpdate(entity.GatewaySerial, entity);
    }
    protected override void _DoRemoveFromCache(Plant entity)
    {
      m_serialMap.TryRemove(entity.GatewaySerial);
    }
  }
}
