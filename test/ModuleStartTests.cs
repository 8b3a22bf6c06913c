using System;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.AbpExtensions.Users;
using Jalrinix.DeviceManagement.DeviceReviews;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Jalrinix.DeviceManagement.Users;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Xunit;

namespace Jalrinix.DeviceManagement
{
    [Collection(DeviceManagementCollection.Name)]
    public class ModuleStartTests
    {
        private readonly DeviceManagementTestFixture _fixture;

        public ModuleStartTests(DeviceManagementTestFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task Module_starts_on_PostgreSQL_with_its_tables_and_repositories()
        {
            await _fixture.InScopeAsync(async services =>
            {
                var dbContext = services.GetRequiredService<DeviceManagementDbContext>();
                Assert.Same(dbContext, services.GetRequiredService<IDeviceManagementDbContext>());
                Assert.Equal(services.GetRequiredService<IConfiguration>().GetConnectionString("Default"), dbContext.Database.GetConnectionString());

                var tables = await dbContext.Database
                    .SqlQueryRaw<string>("SELECT table_name AS \"Value\" FROM information_schema.tables WHERE table_schema = 'public'")
                    .ToListAsync();
                var mapped = dbContext.Model.GetEntityTypes().Select(t => t.GetTableName()).ToList();
                Assert.True(mapped.Count > 50);
                Assert.Empty(mapped.Except(tables));

                var src = typeof(DeviceManagementEntityFrameworkCoreModule).Assembly;
                var repositoryInterfaces = typeof(DeviceManagementDomainModule).Assembly.GetTypes()
                    .Where(t => t.IsInterface && t.Name.EndsWith("Repository")).ToList();
                Assert.Equal(40, repositoryInterfaces.Count);
                Assert.All(repositoryInterfaces, i => Assert.Equal(src, services.GetRequiredService(i).GetType().Assembly));
                Assert.IsType<UserRepository>(services.GetRequiredService<IJalrizoUserRepository>());
                Assert.IsType<EfCoreRepository<DeviceManagementDbContext, DeviceReviewUser, Guid>>(
                    services.GetRequiredService<IRepository<DeviceReviewUser, Guid>>());
                return true;
            });

            var user = new JalrizoUser { UserName = "operator" };
            await _fixture.InsertAsync<IJalrizoUserRepository, JalrizoUser>(user);
            var stored = await _fixture.InScopeAsync(services => services.GetRequiredService<IJalrizoUserRepository>().GetAsync(user.Id));
            Assert.Equal("operator", stored.UserName);
        }
    }
}
