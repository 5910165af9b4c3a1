/*
 * Queryable set of one entity type with add, remove, attach, and lookup by one or more key values.
 */
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Common.Interfaces
{
    public interface IDbSet<TEntity> : IQueryable<TEntity>, IEnumerable<TEntity> where TEntity : class
    {
        TEntity Add(TEntity entity);

        TEntity Remove(TEntity entity);

        TEntity Attach(TEntity entity);

        TEntity Find(params object[] keyValues);
    }
}
