/*
 * Gives typed entity sets, saves pending changes, and is disposed explicitly.
 */
namespace VALNEVIK.Common.Interfaces
{
    public interface IDbContext
    {
        IDbSet<TEntity> Set<TEntity>() where TEntity : class;

        int SaveChanges();

        void Dispose();
    }
}
