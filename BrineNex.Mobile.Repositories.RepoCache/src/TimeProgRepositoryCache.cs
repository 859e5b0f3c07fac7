/*
 * Caches TimeProg records under the key from TimeProg.MakeKey for a gateway id and program id;
 * lists and defaults bypass the cache.
 */
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite.Extensions;
namespace BrineNex.Mobile.Repositories.RepoCache
{
  public class TimeProgRepositoryCache : RepositoryCacheBase<TimeProg>,
    ITimeProgRepository
  {
    public TimeProgRepositoryCache(
      IRepository<TimeProg> decoratedObj) 
      : base(decoratedObj)
    {
    }
    private ITimeProgRepository _DecoratedObj
    { get { return (ITimeProgRepository)m_decoratedObj; } }
    protected override void _DoRemoveFromCache(TimeProg entity)
    {}
    protected override void _DoAddToCache(TimeProg entity)
    {}
    public void Remove(string gatewayId, eProgId progId)
    {
      // Uses the same key form as TryGet and Get, so the cached copy is dropped before the stored
      // record.
      m_dictionary.TryRemove(TimeProg.MakeKey(gatewayId, progId));
      _DecoratedObj.Remove(gatewayId, progId);
    }
    public TimeProg TryGet(string gatewayId, eProgId progId)
    { return TryGet(TimeProg.MakeKey(gatewayId, progId)); }
    
    public TimeProg Get(string gatewayId, eProgId progId)
    {  return Get(TimeProg.MakeKey(gatewayId, progId)); }

    public System.Collections.Generic.IList<TimeProg> Where(string gatewayId)
    {
      return _DecoratedObj.Where(gatewayId);
    }

    /// <summary>
    /// Hides the inherited member so the call goes straight to the wrapped repository.
    /// </summary>
    public new TimeProg GetOrDefault(string gatewayId, eProgId progId)
    {
      // Defaults are not cached and come from the wrapped repository on every call.
      return _DecoratedObj.GetOrDefault(gatewayId, progId);
    }
  }
}
