/*
 * Decorates an IRepository so single-entity reads by primary key are served from a concurrent
 * in-memory map, while every write and most queries pass straight to the wrapped repository. Reads
 * return clones, so callers can modify results without altering cached entries. Writes evict the
 * affected key before delegating. Subclasses keep extra indexes in step by implementing the add
 * and remove hooks, which are only called with non-null entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrineNex.Mobile.Entities;
using SQLite.Repos;
using UtilsLite;
using ICloneable = UtilsLite.ICloneable;
using UtilsLite.Collections;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
namespace BrineNex.Mobile.Repositories.RepoCache
{
  // Stores recently retrieved items in this run's memory only.
  public abstract class RepositoryCacheBase : InjectableBase
  {
    protected RepositoryCacheBase()
    {}
    /// <summary>
    /// Static and settable once; it must be assigned before any cache is built, because each
    /// instance creates its maps from it in field initializers.
    /// </summary>
    public static readonly SettableOnce<IConcurrentMapFactory> MapFactory
      = new SettableOnce<IConcurrentMapFactory>();

  }

  public abstract class RepositoryCacheBase<TEntity> :
    RepositoryCacheBase,
    IRepository<TEntity>
    where TEntity : class, IEntity, ICloneable, new()
  {
    protected readonly IRepository<TEntity> m_decoratedObj;
    protected readonly IDatastore m_database;
    /// <summary>
    /// Keyed by PrimaryKey for the base lookups; subclasses also use it with their own keys, such
    /// as composite keys or plain user names.
    /// </summary>
    protected readonly IConcurrentMap<object, TEntity> m_dictionary
      = MapFactory.@_.Create<object, TEntity>();

    protected abstract void _DoRemoveFromCache(TEntity entity);
    protected abstract void _DoAddToCache(TEntity entity);

    protected RepositoryCacheBase(IRepository<TEntity> decoratedObj)
    {
      m_decoratedObj = decoratedObj;
      m_database = decoratedObj.Database;
    }
    
    public new bool TryUpdate(object primaryKey, Action<TEntity> action)
    {
      var wasUpdated =
        m_decoratedObj.TryUpdate(primaryKey, e =>
        {
          // Runs inside the wrapped update, so subclass indexes are evicted for the entity being
          // changed before the action alters it.
          _SafeRemoveFromCache(e);
          action(e);
        });
      if (wasUpdated)
      {
        // The primary map entry is evicted only after a successful update; if the update fails,
        // the cached copy is kept.
        var dictionaryEntity = m_dictionary.Get(primaryKey);
        if (dictionaryEntity.IsDefined)
        {
          var entity = dictionaryEntity.Value;
          _RemoveFromCache(entity);
        } 
      }
      return wasUpdated;
    }

    public int Count()
    {
      return m_decoratedObj.Count();
    }

    public TRepo DownCast<TRepo>() where TRepo : IRepository<TEntity>
    { return (TRepo)(object)this; }

    public void RemoveAll()
    {
      m_dictionary.Clear();
      // The map is already cleared, so subclass indexes are evicted by walking every stored entity
      // before the store is emptied.
      m_decoratedObj.All().Each(_SafeRemoveFromCache);
      m_decoratedObj.RemoveAll();
    }

    public virtual void AddOrUpdate(TEntity entity)
    {
      _RemoveFromCache(entity); // stale
      m_decoratedObj.AddOrUpdate(entity);
    }

    public virtual bool Remove(TEntity entity)
    {
      _RemoveFromCache(entity);
      return m_decoratedObj.Remove(entity);
    }

    public virtual void RemoveWhere(Func<TEntity, bool> predicate)
    {
      // ToArray takes a snapshot of the matching cached entries before evicting them, so the map
      // is not changed while it is being enumerated.
      m_dictionary.Select(x => x.Value)
        .Where(predicate).ToArray().Each(_RemoveFromCache);
      m_decoratedObj.RemoveWhere(predicate);
    }

    public virtual IList<TEntity> All()
    {
      return m_decoratedObj.All();
    }

    public virtual TEntity TryGet(object primaryKey)
    {
      var cached = m_dictionary.Get(primaryKey);
      if (cached.IsDefined)
      { return cached.Value.CloneMe(); }

      var entity = m_decoratedObj.TryGet(primaryKey);
      // A null result is not cached, so a missing key is looked up in the wrapped repository again
      // on every call.
      _AddToCache(entity);
      return entity == null ? null : entity.CloneMe();
    }
    public TEntity Get(object primaryKey)
    {
      var cached = m_dictionary.Get(primaryKey);
      if (cached.IsDefined)
      { return cached.Value.CloneMe(); }

      var entity = m_decoratedObj.Get(primaryKey);
      _AddToCache(entity);
      return entity.CloneMe();
    }

    public IDatastore Database
    {
      get { return m_database; }
    }

    private void _AddToCache(TEntity entity)
    {
      if (entity == null)
      { return; }
      m_dictionary.AddOrUpdate(entity.PrimaryKey, entity);
      _SafeAddToCache(entity);
    }

    private void _RemoveFromCache(TEntity entity)
    {
      if (entity == null)
      { return; }
      m_dictionary.TryRemove(entity.PrimaryKey);
      _SafeRemoveFromCache(entity);
    }

    protected void _SafeAddToCache(TEntity entity)
    {
      if (entity != null)
      { _DoAddToCache(entity); }
    }

    protected void _SafeRemoveFromCache(TEntity entity)
    {
      if (entity != null)
      { _DoRemoveFromCache(entity); }
    }

    public void CreateTable()
    {
      m_decoratedObj.CreateTable();
    }

    public Type EntityType
    {
      get { return m_decoratedObj.EntityType; }
    }
  }
}
