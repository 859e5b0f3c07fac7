/*
 * Two abstract bases pass the database, mapper and clock on to the SQLite repository bases and
 * keep the SqlDatabase, so derived repositories can lock on it and reach other tables through it,
 * as the plant removal cascade does.
 */
namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    using SQLite.Repos;
    using UtilsLite;
    using Repositories.SQLiteDb.Infrastructure;

    internal abstract class RepositoryBase<TEntity, TRecord> : SQLiteRepositoryBase<TEntity, TRecord> 
        where TEntity : class, IEntity, new()
        where TRecord : DbRecordBase, new()
    {
        protected readonly SqlDatabase m_database;

        protected RepositoryBase(SqlDatabase database, ISqlObjMapper objMapper, IClock clock)
            : base(database, objMapper, clock)
        {
            m_database = database;
        }
    }

    /// <summary>
    /// Same as the class above, for records deriving from DbRecordWithDiscriminator.
    /// </summary>
    internal abstract class TphRepositoryBase<TEntity, TRecord> : TphSQLiteRepositoryBase<TEntity, TRecord>
        where TEntity : class, IEntity, new()
        where TRecord : DbRecordWithDiscriminator, new()
    {
        protected readonly SqlDatabase m_database;

        protected TphRepositoryBase(SqlDatabase database, ISqlObjMapper objMapper, IClock clock)
            : base(database, objMapper, clock)
        {
            m_database = database;
        }
    }
}
