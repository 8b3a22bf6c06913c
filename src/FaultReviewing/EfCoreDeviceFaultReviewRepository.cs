/*
 * Reads DeviceFaultReview records through Entity Framework Core, either by device and order pair
 * or by a filtered, sorted and paged search. Both single-record lookups and searches start from a
 * queryable, optionally widened with the risk rank, the fault evaluation and that evaluation's
 * executions. The count and list methods pass identical arguments to one shared filter builder, so
 * a reported total matches the rows that paging walks through. Nothing is held between calls; each
 * method builds and runs its own query.
 */
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Volo.Abp;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.FaultReviewing
{
    public class EfCoreDeviceFaultReviewRepository :
        EfCoreRepository<DeviceManagementDbContext, DeviceFaultReview, Guid>,
        IDeviceFaultReviewRepository
    {
        public EfCoreDeviceFaultReviewRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }

        /// <summary>
        /// Adds eager loading on top of whatever the base detail query already includes, so any
        /// query started here carries the risk rank, the fault evaluation and the evaluation's
        /// execution collection in one round trip.
        /// </summary>
        public override async Task<IQueryable<DeviceFaultReview>> WithDetailsAsync()
        {
            return (await base.WithDetailsAsync())
                .Include(x => x.RiskRank)
                .Include(x => x.FaultEvaluation).ThenInclude(x => x.FaultEvaluationExecutions);
        }

        /// <summary>
        /// Matches on both device and order; returns null when nothing matches, and because no
        /// ordering is applied, which row comes back is not fixed if several share the pair.
        /// Related data is not loaded here.
        /// </summary>
        public async Task<DeviceFaultReview> FindAsync(Guid deviceId, Guid orderId, CancellationToken cancellationToken = default)
        {
            return await (await GetQueryableAsync())
                .Where(x => x.DeviceId == deviceId && x.OrderId == orderId)
                .FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// Same match as FindAsync but starts from WithDetailsAsync, so the returned review has its
        /// related data populated.
        /// </summary>
        public async Task<DeviceFaultReview> FindWithDetailsAsync(Guid deviceId, Guid orderId, CancellationToken cancellationToken = default)
        {
            return await (await WithDetailsAsync())
                .Where(x => x.DeviceId == deviceId && x.OrderId == orderId)
                .FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// Counts over the same filtered query that GetListWithDetailsAsync pages, so callers can
        /// pair this total with a page and get consistent numbers.
        /// </summary>
        public async Task<int> GetCountAsync(
            string filter = null,
            Guid? deviceId = null,
            string entityId = null,
            string entityTypeName = null,
            string failureModeCode = null,
            Guid? manageOrganizationUnitId = null,
            string devicePosition = null,
            string orderCode = null,
            bool? isReviewed = null,
            bool? isAddedToFailureMode = null,
            DateTime? beginTime = null,
            DateTime? endTime = null,
            MeasureOutPutType? measureOutPutType = null,
            bool? isHasMeasureToReduceRisk = null,
            CancellationToken cancellationToken = default)
        {
            return await (await CreateQueryWithDetailAsync(filter,
                deviceId,
                entityId,
                entityTypeName,
                failureModeCode,
                manageOrganizationUnitId,
                devicePosition,
                orderCode,
                isReviewed,
                isAddedToFailureMode,
                beginTime,
                endTime,
                measureOutPutType,
                isHasMeasureToReduceRisk))
                .CountAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// Defaults return every matching row newest first: skipCount 0 and maxResultCount
        /// int.MaxValue take the whole set.
        /// </summary>
        public async Task<List<DeviceFaultReview>> GetListWithDetailsAsync
            (string filter = null,
            Guid? deviceId = null,
            string entityId = null,
            string entityTypeName = null,
            string failureModeCode = null,
            Guid? manageOrganizationUnitId = null,
            string devicePosition = null,
            string orderCode = null,
            bool? isReviewed = null,
            bool? isAddedToFailureMode = null,
            DateTime? beginTime = null,
            DateTime? endTime = null,
            MeasureOutPutType? measureOutPutType = null,
            bool? isHasMeasureToReduceRisk = null,
            string sorting = null,
            int skipCount = 0,
            int maxResultCount = int.MaxValue,
            CancellationToken cancellationToken = default)
        {
            // A blank sorting string falls back to "CreationTime Desc"; any other value is parsed
            // as a dynamic LINQ ordering expression. PageBy then skips and takes, so skipCount 20
            // with maxResultCount 10 yields rows 21 to 30 of that order.
            return await (await CreateQueryWithDetailAsync(filter,
                deviceId,
                entityId,
                entityTypeName,
                failureModeCode,
                manageOrganizationUnitId,
                devicePosition,
                orderCode,
                isReviewed,
                isAddedToFailureMode,
                beginTime,
                endTime,
                measureOutPutType,
                isHasMeasureToReduceRisk))
                .OrderBy(string.IsNullOrWhiteSpace(sorting) ? $"{nameof(DeviceFaultReview.CreationTime)} Desc" : sorting)
                .PageBy(skipCount, maxResultCount)
                .ToListAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// Each WhereIf adds its predicate only when its condition holds, so a null or whitespace
        /// argument leaves that column unfiltered and all supplied filters are combined with AND.
        /// </summary>
        private async Task<IQueryable<DeviceFaultReview>> CreateQueryWithDetailAsync(
            string filter = null,
            Guid? deviceId = null,
            string entityId = null,
            string entityTypeName = null,
            string failureModeCode = null,
            Guid? manageOrganizationUnitId = null,
            string devicePosition = null,
            string orderCode = null,
            bool? isReviewed = null,
            bool? isAddedToFailureMode = null,
            DateTime? beginTime = null,
            DateTime? endTime = null,
            MeasureOutPutType? measureOutPutType = null,
            bool? isHasMeasureToReduceRisk = null)
        {
            // The free-text filter is a substring match on device code, name or description;
            // fields that are null or whitespace are skipped instead of matched. beginTime and
            // endTime are both inclusive on CreationTime. The measure output type is cast to int?
            // to compare with the evaluation's stored value. isHasMeasureToReduceRisk filters only
            // when true, keeping reviews whose evaluation has a non-blank measure; false adds no
            // filter, the same as null.
            var query = (await WithDetailsAsync())
                .WhereIf(!filter.IsNullOrWhiteSpace(), x =>
                    (!string.IsNullOrWhiteSpace(x.DeviceCode) && x.DeviceCode.Contains(filter)) ||
                    (!string.IsNullOrWhiteSpace(x.DeviceName) && x.DeviceName.Contains(filter)) ||
                    (!string.IsNullOrWhiteSpace(x.DeviceDescription) && x.DeviceDescription.Contains(filter)))
                .WhereIf(deviceId != null, x => x.DeviceId == deviceId.Value)
                .WhereIf(!entityId.IsNullOrWhiteSpace(), x => x.EntityId == entityId)
                .WhereIf(!entityTypeName.IsNullOrWhiteSpace(), x => x.EntityTypeName == entityTypeName)
                .WhereIf(!failureModeCode.IsNullOrWhiteSpace(), x => x.FailureModeCode == failureModeCode)
                .WhereIf(manageOrganizationUnitId != null, x => x.ManageOrganizationUnitId == manageOrganizationUnitId)
                .WhereIf(!devicePosition.IsNullOrWhiteSpace(), x => x.DevicePosition == devicePosition)
                .WhereIf(!orderCode.IsNullOrWhiteSpace(), x => x.OrderCode == orderCode)
                .WhereIf(isReviewed != null, x => x.IsReviewed == isReviewed)
                .WhereIf(isAddedToFailureMode != null, x => x.IsAddedToFailureMode == isAddedToFailureMode)
                .WhereIf(beginTime != null, x => x.CreationTime >= beginTime)
                .WhereIf(endTime != null, x => x.CreationTime <= endTime)
                .WhereIf(measureOutPutType != null, x => x.FaultEvaluation.MeasureOutPutType == (int?)measureOutPutType)
                .WhereIf(isHasMeasureToReduceRisk.HasValue && isHasMeasureToReduceRisk.Value, x => !string.IsNullOrWhiteSpace(x.FaultEvaluation.Measure));
            // The query is returned unexecuted so callers can count it or order and page it
            // themselves.
            return query;
        }
    }
}
