// Stand-in for the package Volo.Abp.EntityFrameworkCore (not served here): the DbContext base and the
// interfaces through which repositories reach a context.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.Timing;

namespace Volo.Abp.EntityFrameworkCore
{
    /// <summary>
    /// A DbContext as repositories see it; a module's context interface extends it.
    /// </summary>
    public interface IEfCoreDbContext
    {
        DbSet<TEntity> Set<TEntity>()
            where TEntity : class;

        Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Gives a repository the DbContext of the current DI scope.
    /// </summary>
    public interface IDbContextProvider<TDbContext>
    {
        Task<TDbContext> GetDbContextAsync();
    }

    public class DbContextProvider<TDbContext> : IDbContextProvider<TDbContext>
    {
        private readonly IServiceProvider _serviceProvider;

        public DbContextProvider(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public Task<TDbContext> GetDbContextAsync()
        {
            return Task.FromResult(_serviceProvider.GetRequiredService<TDbContext>());
        }
    }

    /// <summary>
    /// Base of a module's DbContext: sets the creation time of the entities it adds, from IClock.
    /// </summary>
    public abstract class AbpDbContext<TDbContext> : DbContext, IEfCoreDbContext
        where TDbContext : DbContext
    {
        protected AbpDbContext(DbContextOptions<TDbContext> options)
            : base(options)
        {
        }

        public override Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
        {
            var now = this.GetService<IClock>().Now;
            foreach (var entry in ChangeTracker.Entries<IHasCreationTime>()
                         .Where(e => e.State == EntityState.Added && e.Entity.CreationTime == default))
            {
                entry.Entity.CreationTime = now;
            }

            return base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);
        }
    }

    public static class AbpEntityFrameworkCoreQueryableExtensions
    {
        /// <summary>
        /// Includes the navigation only when the condition holds.
        /// </summary>
        public static IQueryable<T> IncludeIf<T, TProperty>(this IQueryable<T> source, bool condition, Expression<Func<T, TProperty>> path)
            where T : class
        {
            return condition ? source.Include(path) : source;
        }
    }
}
