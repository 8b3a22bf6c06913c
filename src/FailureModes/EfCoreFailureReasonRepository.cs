/*
 * Reads failure reasons, each scoped to a failure mode and owning measures that own file relations
 * in turn. The id lookup and the list load that two-level graph through Include and ThenInclude,
 * while the code lookup loads only the reason.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.FailureModes;

public class EfCoreFailureReasonRepository : EfCoreRepository<DeviceManagementDbContext, FailureReason, Guid>, IFailureReasonRepository
{
    public EfCoreFailureReasonRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider) : base(dbContextProvider)
    {
    }

    /// <summary>
    /// Returns null for an unknown id. Otherwise every measure arrives with its
    /// FailureMeasureFileRelations loaded.
    /// </summary>
    public async Task<FailureReason> FindAsync(Guid id, CancellationToken cancellationToken = default)
    {
        return await  (await GetQueryableAsync()).Where(x=>x.Id == id)
            .Include(t=>t.FailureReasonMeasures).ThenInclude(t=>t.FailureMeasureFileRelations).FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// Code is compared only within the given failure mode, so the same code under another mode is
    /// not found.
    /// </summary>
    public async Task<FailureReason> FindByCodeAsync(string code, Guid failureModeId, CancellationToken cancellationToken = default)
    {
        return await (await GetQueryableAsync())
             .Where(t => t.Code == code && t.FailureModeId == failureModeId)
             .FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// A null or empty filter returns every reason of the mode, newest first by CreationTime and
    /// unpaged.
    /// </summary>
    public async Task<List<FailureReason>> GetListAsync(Guid failureModeId, string filter = null, CancellationToken cancellationToken = default)
    {
        return await  (await GetQueryableAsync())
             .Where(x => x.FailureModeId == failureModeId)
             .WhereIf(!filter.IsNullOrEmpty(),
                new FailureReasonFilterSpecification(filter))
             .Include(t=>t.FailureReasonMeasures).ThenInclude(t=>t.FailureMeasureFileRelations)
             .OrderByDescending(t=>t.CreationTime)
             .ToListAsync(GetCancellationToken(cancellationToken));
    }
}
