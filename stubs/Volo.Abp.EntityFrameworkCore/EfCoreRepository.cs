// Stand-in for the package Volo.Abp.EntityFrameworkCore (not served here): the repository base class
// that the module's repositories derive from, and the default repository.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Entities;
using Volo.Abp.EntityFrameworkCore;

namespace Volo.Abp.Domain.Repositories.EntityFrameworkCore
{
    /// <summary>
    /// A repository over the DbSet of TEntity in the context of the current DI scope.
    /// </summary>
    public class EfCoreRepository<TDbContext, TEntity> : IRepository<TEntity>
        where TDbContext : IEfCoreDbContext
        where TEntity : class, IEntity
    {
        private readonly IDbContextProvider<TDbContext> _dbContextProvider;

        public EfCoreRepository(IDbContextProvider<TDbContext> dbContextProvider)
        {
            _dbContextProvider = dbContextProvider;
        }

        protected virtual Task<TDbContext> GetDbContextAsync()
        {
            return _dbContextProvider.GetDbContextAsync();
        }

        protected async Task<DbSet<TEntity>> GetDbSetAsync()
        {
            return (await GetDbContextAsync()).Set<TEntity>();
        }

        public virtual async Task<IQueryable<TEntity>> GetQueryableAsync()
        {
            return (await GetDbSetAsync()).AsQueryable();
        }

        /// <summary>
        /// The query that FindAsync and GetAsync use when details are asked for; a repository
        /// overrides it to include its navigations.
        /// </summary>
        public virtual Task<IQueryable<TEntity>> WithDetailsAsync()
        {
            return GetQueryableAsync();
        }

        public virtual async Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default)
        {
            var dbContext = await GetDbContextAsync();
            // This stub adds the entity as it is given, whereas ABP's repository first gives an
            // entity with an empty Guid Id a new one from its Guid generator.
            var savedEntity = (await dbContext.Set<TEntity>().AddAsync(entity, GetCancellationToken(cancellationToken))).Entity;
            if (autoSave)
            {
                await dbContext.SaveChangesAsync(GetCancellationToken(cancellationToken));
            }

            return savedEntity;
        }

        /// <summary>
        /// This stub returns the passed token unchanged, whereas ABP's repository falls back to the
        /// ambient token from its cancellation token provider when none is passed.
        /// </summary>
        protected virtual CancellationToken GetCancellationToken(CancellationToken preferredValue = default)
        {
            return preferredValue;
        }
    }

    /// <summary>
    /// A repository of entities with one key, Id.
    /// </summary>
    public class EfCoreRepository<TDbContext, TEntity, TKey> : EfCoreRepository<TDbContext, TEntity>, IRepository<TEntity, TKey>
        where TDbContext : IEfCoreDbContext
        where TEntity : Entity<TKey>
    {
        public EfCoreRepository(IDbContextProvider<TDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }

        public virtual async Task<TEntity> FindAsync(TKey id, bool includeDetails = true, CancellationToken cancellationToken = default)
        {
            var query = includeDetails ? await WithDetailsAsync() : await GetQueryableAsync();
            return await query.FirstOrDefaultAsync(IdEquals(id), GetCancellationToken(cancellationToken));
        }

        public virtual async Task<TEntity> GetAsync(TKey id, bool includeDetails = true, CancellationToken cancellationToken = default)
        {
            return await FindAsync(id, includeDetails, cancellationToken)
                   ?? throw new EntityNotFoundException(typeof(TEntity), id);
        }

        private static Expression<Func<TEntity, bool>> IdEquals(TKey id)
        {
            var entity = Expression.Parameter(typeof(TEntity), "e");
            Expression<Func<TKey>> idValue = () => id;
            return Expression.Lambda<Func<TEntity, bool>>(
                Expression.Equal(Expression.Property(entity, nameof(Entity<TKey>.Id)), idValue.Body), entity);
        }
    }
}
