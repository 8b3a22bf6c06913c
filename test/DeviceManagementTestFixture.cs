using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Domain.Entities;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;
using Xunit;

namespace Jalrinix.DeviceManagement
{
    /// <summary>
    /// The application the tests run: it depends on the module and picks PostgreSQL.
    /// </summary>
    [DependsOn(typeof(DeviceManagementEntityFrameworkCoreModule))]
    public class DeviceManagementTestModule : AbpModule
    {
        public override void PreConfigureServices(ServiceConfigurationContext context)
        {
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
        }

        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            Configure<AbpDbContextOptions>(options => options.Configure(context => context.DbContextOptions.UseNpgsql(context.ConnectionString)));
        }
    }

    /// <summary>
    /// One application and one freshly created database for the whole test run.
    /// </summary>
    public class DeviceManagementTestFixture : IDisposable
    {
        public IAbpApplicationWithInternalServiceProvider Application { get; }

        public DeviceManagementTestFixture()
        {
            Application = AbpApplicationFactory.Create<DeviceManagementTestModule>(options =>
                options.Configuration.BasePath = AppContext.BaseDirectory);
            Application.Initialize();
            using var scope = Application.ServiceProvider.CreateScope();
            var dbContext = scope.ServiceProvider.GetRequiredService<DeviceManagementDbContext>();
            dbContext.Database.EnsureDeleted();
            dbContext.Database.EnsureCreated();
        }

        /// <summary>
        /// Runs the action in its own DI scope, so it gets its own DbContext, as one request would.
        /// </summary>
        public async Task<T> InScopeAsync<T>(Func<IServiceProvider, Task<T>> action)
        {
            using var scope = Application.ServiceProvider.CreateScope();
            return await action(scope.ServiceProvider);
        }

        /// <summary>
        /// Resolves the repository in its own DI scope, as one request would, and returns what the call gives.
        /// </summary>
        public Task<TResult> CallAsync<TRepository, TResult>(Func<TRepository, Task<TResult>> call)
        {
            return InScopeAsync(services => call(services.GetRequiredService<TRepository>()));
        }

        /// <summary>
        /// A short text unique to one test, put into names and codes so that its filters see only its own rows.
        /// </summary>
        public string NewTag()
        {
            return Guid.NewGuid().ToString("N")[..8];
        }

        /// <summary>
        /// Stores the entities through the repository, each saved at once.
        /// </summary>
        public Task InsertAsync<TRepository, TEntity>(params TEntity[] entities)
            where TRepository : Volo.Abp.Domain.Repositories.IRepository<TEntity>
            where TEntity : class, Volo.Abp.Domain.Entities.IEntity
        {
            return CallAsync(async (TRepository repository) =>
            {
                foreach (var entity in entities)
                {
                    await repository.InsertAsync(entity, autoSave: true);
                }

                return true;
            });
        }

        public void Dispose()
        {
            Application.Shutdown();
            Application.Dispose();
        }
    }

    public static class EntityAssert
    {
        /// <summary>
        /// The listed entities are the expected ones, in the same order.
        /// </summary>
        public static void AssertSameIds(IEnumerable<Entity<Guid>> listed, params Entity<Guid>[] expected)
        {
            Assert.Equal(expected.Select(entity => entity.Id), listed.Select(entity => entity.Id));
        }
    }

    [CollectionDefinition(Name)]
    public class DeviceManagementCollection : ICollectionFixture<DeviceManagementTestFixture>
    {
        public const string Name = "DeviceManagement";
    }
}
