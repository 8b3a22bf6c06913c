/*
 * Looks up device review results, loading each result's DeviceReviewScopes when includeDetails is
 * true, which is the default. Results are found by id, by review plus device, or by review plus
 * group key. GetListAllAsync returns every result of one review with scopes always loaded.
 */
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.DeviceReviews
{
    public class EfCoreDeviceReviewResultRepository : EfCoreRepository<DeviceManagementDbContext, DeviceReviewResult, Guid>, IDeviceReviewResultRepository
    {
        public EfCoreDeviceReviewResultRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
        : base(dbContextProvider)
        {

        }

        /// <summary>
        /// Returns null when no result has the given id.
        /// </summary>
        public override async Task<DeviceReviewResult?> FindAsync(Guid id, bool includeDetails = true, CancellationToken cancellationToken = default)
        {
            return await (await GetQueryableAsync()).Where(t => t.Id == id)
                .IncludeIf(includeDetails, t => t.DeviceReviewScopes)
                .FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
        }


        public async Task<DeviceReviewResult?> FindByDeviceIdAsync(Guid reviewId, Guid deviceId, bool includeDetails = true, CancellationToken cancellationToken = default)
        {
            // Results without a DeviceId are excluded; if several rows match, FirstOrDefaultAsync
            // takes one without a defined order.
            return await (await GetQueryableAsync())
            .Where(x => x.ReviewId == reviewId && x.DeviceId.HasValue && x.DeviceId == deviceId)
            .IncludeIf(includeDetails, t => t.DeviceReviewScopes)
            .FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
        }

        public async Task<DeviceReviewResult?> FindByGroupAsync(Guid reviewId, string group, Guid groupId, bool includeDetails = true, CancellationToken cancellationToken = default)
        {
            return await (await GetQueryableAsync())
                .Where(x => x.ReviewId == reviewId && x.Group == group && x.GroupId == groupId)
                .IncludeIf(includeDetails, t => t.DeviceReviewScopes)
                .FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
        }

        public async Task<List<DeviceReviewResult>> GetListAllAsync(Guid reviewId, CancellationToken cancellationToken = default)
        {
            // Scopes are included unconditionally here, unlike the lookups above; a review with no
            // results gives an empty list.
            return await (await GetQueryableAsync())
                .Where(x => x.ReviewId == reviewId).Include(x => x.DeviceReviewScopes)
                .ToListAsync(GetCancellationToken(cancellationToken));
        }
    }
}
