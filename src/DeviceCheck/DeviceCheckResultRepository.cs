/*
 * Provides data access for device check results by inheriting the ABP generic EF Core repository.
 * It resolves the context through the IDeviceManagementDbContext interface rather than a concrete
 * class.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Jalrinix.DeviceManagement.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.DeviceCheck
{
    public class DeviceCheckResultRepository : EfCoreRepository<IDeviceManagementDbContext, DeviceCheckResult, Guid>, IDeviceCheckResultRepository
    {
        public DeviceCheckResultRepository(IDbContextProvider<IDeviceManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }
    }
}
