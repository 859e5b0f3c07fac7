/*
 * Repository for an entity hierarchy kept in one table, with listing and counting limited to a
 * single subtype.
 */
using System.Collections.Generic;
using System.Linq;
using UtilsLite;

namespace SQLite.Repos
{
    /// <summary>
    /// A custom implementation of TPH (Table per hierarchy)
    /// </summary>
    public abstract partial class TphSQLiteRepositoryBase<TEntity, TRecord>
        : SQLiteRepositoryBase<TEntity, TRecord>
        where TRecord : DbRecordWithDiscriminator, new()
        where TEntity : class, IEntity, new()
    {
        protected TphSQLiteRepositoryBase(IDatastore database, ISQLiteObjMapper objMapper, IClock clock)
            : base(database, objMapper, clock)
        {
        }

        /// <summary>
        /// Rows are fetched and rebuilt as concrete subclasses through their discriminators, then
        /// filtered in memory so only instances of T remain.
        /// </summary>
        public IList<T> OfType<T>() where T : TEntity => _QueryOfType<T>().ToArray().Select(_ToEntity).OfType<T>().ToList();

        /// <summary>
        /// Counts at query level without building any entities.
        /// </summary>
        public int CountOfType<T>() where T : TEntity => _QueryOfType<T>().Count();
    }
}
