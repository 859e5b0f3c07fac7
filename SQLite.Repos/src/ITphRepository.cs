/*
 * Repository over a type hierarchy that can list or count just one subtype.
 */
using System.Collections.Generic;

namespace SQLite.Repos
{
    public interface ITphRepository<TEntity>
        : IRepository<TEntity>
        where TEntity : class, IEntity, new()
    {
        IList<T> OfType<T>() where T : TEntity;

        int CountOfType<T>() where T : TEntity;
    }
}
