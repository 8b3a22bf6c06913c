/*
 * Binds the shared user repository base to the device-management DbContext, so users are stored
 * and queried through that context, and adds no members.
 */
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Jalrinix.AbpExtensions.Users;
using Jalrinix.AbpExtensions.Users.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.Users
{
    public class UserRepository : EfCoreJalrizoUserRepository<DeviceManagementDbContext>
    {
        public UserRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }
    }
}
