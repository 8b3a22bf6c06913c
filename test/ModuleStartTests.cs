/*
 * Checks that the module starts against PostgreSQL with its schema in place and its repositories
 * wired to the Entity Framework Core implementations. In one service scope it compares the
 * DbContext's mapped tables with the tables in the public schema, then resolves every repository
 * interface of the domain assembly and checks where each implementation comes from.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.AbpExtensions.Users;
using Jalrinix.DeviceManagement.DeviceReviews;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Jalrinix.DeviceManagement.Users;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Xunit;

namespace Jalrinix.DeviceManagement
{
    /// <summary>
    /// Uses the same shared fixture, and so the same database, as the other repository test
    /// classes.
    /// </summary>
    [Collection(DeviceManagementCollection.Name)]
    public class ModuleStartTests
    {
        private readonly DeviceManagementTestFixture _fixture;

        public ModuleStartTests(DeviceManagementTestFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task Module_starts_on_PostgreSQL_with_its_tables_and_its_own_repositories()
        {
            await _fixture.InScopeAsync(async services =>
            {
                var dbContext = services.GetRequiredService<DeviceManagementDbContext>();
                // EF Core's SqlQueryRaw for a scalar type reads a column named Value, hence the
                // alias.
                var tableNames = await dbContext.Database
                    .SqlQueryRaw<string>("SELECT table_name AS \"Value\" FROM information_schema.tables WHERE table_schema = 'public'")
                    .ToListAsync();
                var mappedTableNames = dbContext.Model.GetEntityTypes().Select(entityType => entityType.GetTableName()).ToList();
                // Requiring more than 50 mapped tables keeps an empty model from passing, since
                // Except on an empty list is always empty.
                Assert.True(mappedTableNames.Count > 50);
                // Any mapped table missing from the public schema would remain after Except.
                Assert.Empty(mappedTableNames.Except(tableNames));

                var repositoryAssembly = typeof(DeviceManagementEntityFrameworkCoreModule).Assembly;
                var repositoryInterfaces = typeof(DeviceManagementDomainModule).Assembly.GetTypes()
                    .Where(type => type.IsInterface && type.Name.EndsWith("Repository")).ToList();
                // The count is exact, so adding or removing a Repository interface in the domain
                // assembly needs this number changed.
                Assert.Equal(40, repositoryInterfaces.Count);
                // Each interface must resolve to a type from the EF Core assembly; an
                // implementation registered from any other assembly fails.
                Assert.All(repositoryInterfaces, repositoryInterface =>
                    Assert.Equal(repositoryAssembly, services.GetRequiredService(repositoryInterface).GetType().Assembly));
                Assert.IsType<UserRepository>(services.GetRequiredService<IJalrizoUserRepository>());
                // The review users go through the generic EF Core repository rather than a custom
                // one.
                Assert.IsType<EfCoreRepository<DeviceManagementDbContext, DeviceReviewUser, Guid>>(
                    services.GetRequiredService<IRepository<DeviceReviewUser, Guid>>());
                return true;
            });
        }
    }
}
