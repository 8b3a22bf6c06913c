/*
 * Queries failure modes that belong to one owning entity, which is identified by the
 * EntityTypeName and EntityId pair. Every method first narrows its query to that pair, so a mode
 * is never returned or counted for another owner.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.FailureModes;

public class EfCoreFailureModeRepository : EfCoreRepository<DeviceManagementDbContext, FailureMode, Guid>, IFailureModeRepository
{
    public EfCoreFailureModeRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider) : base(dbContextProvider)
    {
    }

    /// <summary>
    /// Code is matched exactly and only within the given owner. Returns null when there is no
    /// match.
    /// </summary>
    public async Task<FailureMode> FindByCodeAsync(string entityTypeName, string entityId, string code, CancellationToken cancellationToken = default)
    {
        return await ( await GetQueryableAsync())
            .Where(x=>x.EntityTypeName == entityTypeName && x.EntityId==entityId)
            .Where(x => x.Code == code)
            .FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// With the default empty filter, every mode of the owner is counted. Otherwise a mode counts
    /// when its Code or Name contains the filter text, e.g. filter "12" matches code "FM-120".
    /// </summary>
    public async Task<int> GetCountAsync(string entityTypeName, string entityId, string filter = "", CancellationToken cancellationToken = default)
    {
        return await (await GetQueryableAsync())
            .Where(x => x.EntityTypeName == entityTypeName && x.EntityId == entityId)
            .WhereIf(!filter.IsNullOrEmpty(),
                t => t.Code.Contains(filter) || t.Name.Contains(filter)) 
            .CountAsync(GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// Returns every mode of the owner, oldest first by CreationTime, with no filter or paging.
    /// </summary>
    public async Task<List<FailureMode>> GetListAllAsync(string entityTypeName, string entityId, CancellationToken cancellationToken = default)
    {
        return await ( await GetQueryableAsync())
             .Where(x => x.EntityTypeName == entityTypeName && x.EntityId == entityId)
             .OrderBy(x=>x.CreationTime)
             .ToListAsync(GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// sorting is a System.Linq.Dynamic.Core string such as "Name desc" and falls back to
    /// CreationTime. PageBy skips skipCount rows and then takes maxResultCount, so skip 20 with max
    /// 10 yields rows 21–30. The filter here goes through FailureModeFilterSpecification, not the
    /// inline Code/Name test in GetCountAsync.
    /// </summary>
    public async Task<List<FailureMode>> GetListAsync(string entityTypeName, string entityId, string filter = "", string sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, bool includeDetails = false, CancellationToken cancellationToken = default)
    {
        return await ( await GetQueryableAsync())
            .Where(x => x.EntityTypeName == entityTypeName && x.EntityId == entityId)
            .WhereIf(!filter.IsNullOrEmpty(),
                new FailureModeFilterSpecification(filter))
            .OrderBy(string.IsNullOrWhiteSpace(sorting) ? nameof(FailureMode.CreationTime) : sorting).PageBy(skipCount, maxResultCount)            
            .ToListAsync(GetCancellationToken(cancellationToken));
    }

   
}
