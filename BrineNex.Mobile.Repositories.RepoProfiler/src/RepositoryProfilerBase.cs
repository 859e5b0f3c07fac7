/*
 * Supplies the generic half of every profiling repository decorator: it holds the wrapped
 * IRepository<T> and forwards each generic repository call to it inside a CodePerformanceLogger
 * scope with a text label. Derived classes reach the same protected field through their typed
 * DecoratedObj casts, so generic and entity-specific calls end at one wrapped instance. DownCast
 * returns the decorator itself rather than the wrapped repository, so a caller that downcasts
 * keeps the scopes. Database is captured once at construction, while EntityType is read from the
 * wrapped repository on each access.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;

#endregion

namespace BrineNex.Mobile.Repositories.RepoProfiler
{
    public class RepositoryProfilerBase<T> : DiagnosableObject, IRepository<T>
        where T : class, IEntity, new()
    {
        #region Fields

        /// <summary>
        /// Set once in the constructor and never null afterward, given the precondition check;
        /// derived classes cast it to their specific repository interface.
        /// </summary>
        protected readonly IRepository<T> m_decoratedObj;
        /// <summary>
        /// A snapshot of the wrapped repository's Database taken at construction, so later changes
        /// to that property on the wrapped object are not seen here.
        /// </summary>
        private readonly IDatastore m_database;

        #endregion

        #region Constructors

        public RepositoryProfilerBase(IRepository<T> decoratedObj)
        {
            // Checked before any field is assigned, so a null argument fails here instead of on
            // the later decoratedObj.Database read.
            Check.That<PreCondition>()
                 .WithId("170524095509")
                 .IsNotNull(decoratedObj);

            m_decoratedObj = decoratedObj;
            m_database = decoratedObj.Database;
        }

        #endregion

        #region Implementation of IRepository<out T>

        /// <summary>
        /// Whatever the wrapped repository does with action, including invoking it during this
        /// call, happens inside the scope and is counted in it.
        /// </summary>
        public bool TryUpdate(object primaryKey, Action<T> action)
        {
            using (CodePerformanceLogger.Create("Get(object primaryKey)"))
            {
                return m_decoratedObj.TryUpdate(primaryKey, action);
            }
        }

        public int Count()
        {
            using (CodePerformanceLogger.Create("Count()"))
            {
                return m_decoratedObj.Count();
            }
        }

        /// <summary>
        /// Returns this decorator, not the wrapped repository, so calls made through the result
        /// keep their scopes. The detour through object is what lets the compiler accept a cast
        /// from this class to a type parameter; the cast succeeds only when the runtime decorator
        /// type implements TRepo, for example DownCast&lt;IPlantRepository&gt;() on a
        /// PlantRepositoryProfiler, and otherwise throws InvalidCastException.
        /// </summary>
        public TRepo DownCast<TRepo>() where TRepo : IRepository<T>
        {
            return (TRepo) (object) this;
        }

        public void RemoveAll()
        {
            using (CodePerformanceLogger.Create("RemoveAll()"))
            {
                m_decoratedObj.RemoveAll();
            }
        }

        public void AddOrUpdate(T entity)
        {
            using (CodePerformanceLogger.Create("AddOrUpdate(T entity)"))
            {
                m_decoratedObj.AddOrUpdate(entity);
            }
        }

        public bool Remove(T entity)
        {
            using (CodePerformanceLogger.Create("Remove(T entity)"))
            {
                return m_decoratedObj.Remove(entity);
            }
        }

        /// <summary>
        /// predicate is handed on as a delegate; it is evaluated, if at all, by the wrapped
        /// repository inside this scope.
        /// </summary>
        public void RemoveWhere(Func<T, bool> predicate)
        {
            using (CodePerformanceLogger.Create("RemoveWhere(Func<T, bool> predicate)"))
            {
                m_decoratedObj.RemoveWhere(predicate);
            }
        }

        public IList<T> All()
        {
            using (CodePerformanceLogger.Create("All()"))
            {
                return m_decoratedObj.All();
            }
        }

        public T TryGet(object primaryKey)
        {
            using (CodePerformanceLogger.Create("TryGet(object primaryKey)"))
            {
                return m_decoratedObj.TryGet(primaryKey);
            }
        }

        public T Get(object primaryKey)
        {
            using (CodePerformanceLogger.Create("Get(object primaryKey)"))
            {
                return m_decoratedObj.Get(primaryKey);
            }
        }

        /// <summary>
        /// Returns the value captured in the constructor rather than querying the wrapped
        /// repository again.
        /// </summary>
        public IDatastore Database
        {
            get
            {
                return m_database;
            }
        }

        public void CreateTable()
        {
            using (CodePerformanceLogger.Create("CreateTable"))
            {
                m_decoratedObj.CreateTable();
            }
        }

        /// <summary>
        /// Read from the wrapped repository on each access and not logged.
        /// </summary>
        public Type EntityType
        {
            get
            {
                return m_decoratedObj.EntityType;
            }
        }

        #endregion
    }
}
