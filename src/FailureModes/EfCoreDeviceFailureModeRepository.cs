/*
 * Finds the record linking one device to one failure mode, using the Entity Framework Core
 * repository base for the query and the cancellation token.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.FailureModes;

public class EfCoreDeviceFailureModeRepository : EfCoreRepository<DeviceManagementDbContext, DeviceFailureMode, Guid>, IDeviceFailureModeRepository
{
    public EfCoreDeviceFailureModeRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider) : base(dbContextProvider)
    {
    }

    /// <summary>
    /// Both ids must match. Returns null when no row links the pair, and if there are duplicates
    /// the database's first row is returned, since no ordering is applied.
    /// </summary>
    public async Task<DeviceFailureMode> FindAsync(Guid deviceId, Guid failureModeId, CancellationToken cancellationToken = default)
    {
        return await (await GetQueryableAsync())
            .Where(x => x.DeviceId == deviceId)
            .Where(x=>x.FailureModeId == failureModeId)
            .FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
    }
}
