/*
 * Caches PlantData per gateway id and drops a gateway's entry whenever the datastore reports an
 * added, changed or removed DataItem for zone 0. DataItem events for other zones leave this cache
 * untouched.
 */
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Extensions;
namespace BrineNex.Mobile.Repositories.RepoCache
{
  public class PlantDataRepositoryCache : RepositoryCacheBase<PlantData>,
    IPlantDataRepository
  {
    public PlantDataRepositoryCache(
      IRepository<PlantData> decoratedObj)
      : base(decoratedObj)
    {
      decoratedObj.Database.EntityAdded += _Handle_Database_EntityChanged;
      decoratedObj.Database.EntityChanged += _Handle_Database_EntityChanged;
      decoratedObj.Database.EntityRemoved += _Handle_Database_EntityChanged;
    }

    // do not allow storing stale PlantData
    private void _Handle_Database_EntityChanged(
      object sender, EventArgs<IEntity> e)
    {
      // Events arrive for every entity type; only DataItem values matter here.
      var plantData = e.Value as DataItem;
      if (plantData != null)
      {
        // Zone 0 is the plant-level data; for example, an event for zone 3 leaves the cached
        // PlantData in place.
        if (plantData.Zone != 0)
        { return; }
        m_dictionary.TryRemove(plantData.GatewayId);
      }
    }
    
    private IPlantDataRepository _DecoratedObj
    { get { return (IPlantDataRepository)m_decoratedObj; } }
    protected override void _DoRemoveFromCache(PlantData entity)
    {}
    protected override void _DoAddToCache(PlantData entity)
    {}
    public bool Remove(string gatewayId)
    {
      m_dictionary.TryRemove(gatewayId);
      return _DecoratedObj.Remove(gatewayId);
    }

    public new PlantData TryGet(string gatewayId)
    {
      // A null gateway id becomes the "_NO_DATA_" key, so the map lookup never receives null.
      return base.TryGet(gatewayId ?? "_NO_DATA_");
    }
    public new PlantData Get(string gatewayId)
    {
      return base.Get(gatewayId);
    }
  }
}
