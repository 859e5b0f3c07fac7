/*
 * Caches PlantFeatures per gateway id through the base lookup, with no extra index and no
 * datastore event handling.
 */
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
namespace BrineNex.Mobile.Repositories.RepoCache
{
  public class PlantFeaturesRepositoryCache : RepositoryCacheBase<PlantFeatures>,
    IPlantFeaturesRepository
  {
    public PlantFeaturesRepositoryCache(
      IRepository<PlantFeatures> plantRepository)
      : base(plantRepository)
    {
    }
    private IPlantFeaturesRepository _DecoratedObj
    { get { return (IPlantFeaturesRepository)m_decoratedObj; } }
    public new PlantFeatures TryGet(string gatewayId)
    {
      return base.TryGet(gatewayId);
    }
    public new PlantFeatures Get(string gatewayId)
    {
      return base.Get(gatewayId);
    }
    public PlantFeatures GetOrDefault(string gatewayId)
    {
      // do not cache defaults because they are changing
      var registeredGatewayId = base.TryGet(gatewayId);
      // A null from the cached lookup means there is no stored record, so the wrapped repository's
      // GetOrDefault decides the result.
      if (registeredGatewayId != null)
      { return registeredGatewayId; }
      // This result is passed through uncloned and never enters the map.
      return _DecoratedObj.GetOrDefault(gatewayId);
    }
    protected override void _DoRemoveFromCache(PlantFeatures entity)
    {
    }
    protected override void _DoAddToCache(PlantFeatures entity)
    {}
  }
}
