/*
 * Provides EF Core data access for device reviews: an extension that eager-loads review users,
 * results with their scopes, and audit logs, and a repository whose count and list queries share
 * one private filter builder. GetCountAsync and GetListAsync pass the same criteria to SetFilter,
 * so a count matches the unpaged list it describes. Only the list adds includes, ordering and
 * paging.
 */
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using System.Linq.Dynamic.Core;
using Microsoft.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.DeviceReviews
{
    public static class DeviceReviewQueryableExtensions
    {
        public static IQueryable<DeviceReview> IncludeDetails(this IQueryable<DeviceReview> query, bool includeDetails = true)
        {
            if (!includeDetails)
            {
                return query;
            }

            return query
                .Include(t => t.DeviceReviewUsers)
                .Include(t => t.DeviceReviewResults).ThenInclude(t => t.DeviceReviewScopes)
                .Include(x => x.AuditLoggings);
        }
    }
    public class EfCoreDeviceReviewRepository : EfCoreRepository<DeviceManagementDbContext, DeviceReview, Guid>, IDeviceReviewRepository
    {
        public EfCoreDeviceReviewRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {

        }
        /// <summary>
        /// Overrides the base lookup so includeDetails goes through IncludeDetails above; yields
        /// null when no review has that id.
        /// </summary>
        public override async Task<DeviceReview?> FindAsync(Guid id, bool includeDetails = true, CancellationToken cancellationToken = default)
        {
            return await (await GetQueryableAsync())
                .Where(t => t.Id == id)
                .IncludeDetails(includeDetails)
                .FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
        }
        public async Task<int> GetCountAsync(
                    string? filter = null,
                    Guid? deviceId = null,
            string? organizationUnitName = null,
                        string? devicePosition = null,
                    DeviceReviewState? state = null,
                    DateTime? beginTime = null,
                    DateTime? endTime = null,
                    CancellationToken cancellationToken = default)
        {
            return await (await SetFilter(filter, deviceId, organizationUnitName, devicePosition, state, beginTime, endTime))
                .CountAsync(GetCancellationToken(cancellationToken));

        }

        /// <summary>
        /// Each criterion is added only when supplied, so calling with all defaults returns every
        /// review; supplied criteria combine with AND.
        /// </summary>
        private async Task<IQueryable<DeviceReview>> SetFilter(
            string? filter = null,
                    Guid? deviceId = null,
                    string? organizationUnitName = null,
            string? devicePosition = null,
                    DeviceReviewState? state = null,
                    DateTime? beginTime = null,
                    DateTime? endTime = null)
        {

            return (await GetQueryableAsync())
            .WhereIf(
                !filter.IsNullOrEmpty(),
                new DeviceReviewFilterSpecification(filter!))
                .WhereIf(deviceId.HasValue, x => x.DeviceId == deviceId)
                .WhereIf(state.HasValue, x => x.State == state)
                .WhereIf(!organizationUnitName.IsNullOrEmpty(), x => !string.IsNullOrEmpty(x.DeviceOrganizationUnit) && x.DeviceOrganizationUnit == organizationUnitName)
                .WhereIf(!devicePosition.IsNullOrEmpty(), x => !string.IsNullOrEmpty(x.DevicePosition) && x.DevicePosition == devicePosition)
                .WhereIf(beginTime != null, x => x.CreationTime >= beginTime)
                .WhereIf(endTime != null, x => x.CreationTime <= endTime);


        }



        /// <summary>
        /// maxResultCount defaults to 1000, so a call without paging arguments still returns at
        /// most 1000 reviews.
        /// </summary>
        public async Task<List<DeviceReview>> GetListAsync(
                    string? filter = null,
                    Guid? deviceId = null,
            string? organizationUnitName = null,
            string? devicePosition = null,
                    DeviceReviewState? state = null,
                    DateTime? beginTime = null,
                    DateTime? endTime = null,
                    bool includeDetails = true,
                    string? sorting = null,
                    int skipCount = 0,
                    int maxResultCount = 1000,
                    CancellationToken cancellationToken = default)
        {
            // Sorting is a dynamic LINQ string, defaulting to newest first; ordering precedes
            // paging so pages follow that order, e.g. skipCount 20 and maxResultCount 10 return
            // rows 21 to 30.
            return await (await SetFilter(filter, deviceId, organizationUnitName, devicePosition, state, beginTime, endTime))
                .IncludeDetails(includeDetails)
                .OrderBy(string.IsNullOrWhiteSpace(sorting) ? "CreationTime desc" : sorting)
                .PageBy(skipCount, maxResultCount)
                .ToListAsync(GetCancellationToken(cancellationToken));
        }



    }
}
