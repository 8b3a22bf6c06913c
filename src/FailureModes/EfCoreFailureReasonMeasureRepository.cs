/*
 * Reads failure-reason measures with their file relations. FindAsync always loads the relations,
 * while GetListAllAsync loads them only when includeDetails is true, which is its default.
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

public class EfCoreFailureReasonMeasureRepository : EfCoreRepository<DeviceManagementDbContext, FailureReasonMeasure, Guid>, IFailureReasonMeasureRepository
{
    public EfCoreFailureReasonMeasureRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider) : base(dbContextProvider)
    {
    }

    /// <summary>
    /// Matches on the primary key and returns null when there is no match. The Include always runs,
    /// so FailureMeasureFileRelations is populated on every result.
    /// </summary>
    public async Task<FailureReasonMeasure> FindAsync(Guid id, CancellationToken cancellationToken = default)
    {
        return await  (await GetQueryableAsync()).Where(t=>t.Id == id)
            .Include(t=>t.FailureMeasureFileRelations).FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// Returns all measures of one reason, unordered and unpaged. IncludeIf adds the file relations
    /// only when includeDetails is true.
    /// </summary>
    public async Task<List<FailureReasonMeasure>> GetListAllAsync(Guid reasonId, bool includeDetails = true, CancellationToken cancellationToken = default)
    {
        return await  (await GetQueryableAsync())
             .Where(x => x.FailureReasonId == reasonId)
             .IncludeIf(includeDetails,x => x.FailureMeasureFileRelations)
             .ToListAsync(GetCancellationToken(cancellationToken));
    }
}
