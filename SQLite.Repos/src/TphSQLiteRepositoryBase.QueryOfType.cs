using System.Linq;

namespace SQLite.Repos
{
    public abstract partial class TphSQLiteRepositoryBase<TEntity, TRecord>
    {
        /// <summary>
        /// Rows whose discriminator is that of T or of one of its concrete subclasses.
        /// </summary>
        protected TableQuery<TRecord> _QueryOfType<T>() where T : TEntity
        {
            var discriminators = typeof(T).Assembly.GetTypes()
                .Where(x => x == typeof(T) || x.IsSubclassOf(typeof(T)))
                .Select(m_entityFactory.Value.DiscriminatorFor)
                .Where(x => x != null)
                .ToList();

            return _Connection.Query<TRecord>().Where(rec => discriminators.Contains(rec.Discriminator));
        }
    }
}
