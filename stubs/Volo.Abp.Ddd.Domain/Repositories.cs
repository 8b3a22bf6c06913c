// Stand-in for the package Volo.Abp.Ddd.Domain (not served here): the repository interfaces that the
// module's repository interfaces extend.
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Entities;

namespace Volo.Abp.Domain.Repositories
{
    /// <summary>
    /// A repository of entities of any key (composite keys included).
    /// </summary>
    public interface IRepository<TEntity>
        where TEntity : class, IEntity
    {
        /// <summary>
        /// Adds the entity; with autoSave the change is written to the database at once.
        /// </summary>
        Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default);

        Task<IQueryable<TEntity>> GetQueryableAsync();
    }

    /// <summary>
    /// A repository of entities with one key.
    /// </summary>
    public interface IRepository<TEntity, TKey> : IRepository<TEntity>
        where TEntity : class, IEntity
    {
        /// <summary>
        /// Returns null when no entity has the id.
        /// </summary>
        Task<TEntity> FindAsync(TKey id, bool includeDetails = true, CancellationToken cancellationToken = default);

        /// <summary>
        /// Throws <see cref="EntityNotFoundException"/> when no entity has the id.
        /// </summary>
        Task<TEntity> GetAsync(TKey id, bool includeDetails = true, CancellationToken cancellationToken = default);
    }
}
