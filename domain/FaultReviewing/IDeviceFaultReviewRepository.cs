/*
 * Declares storage for device fault reviews keyed by the device id and order id pair, with a count
 * and a detailed list that share fourteen optional filters, so the same arguments give a page and
 * the total behind it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.FaultReviewing
{
    /// <summary>
    /// Stores device fault reviews and lists or counts them by filter.
    /// </summary>
    public interface IDeviceFaultReviewRepository : IRepository<DeviceFaultReview, Guid>
    {
        Task<DeviceFaultReview> FindAsync(Guid deviceId, Guid orderId, CancellationToken cancellationToken = default);

        Task<DeviceFaultReview> FindWithDetailsAsync(Guid deviceId, Guid orderId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Every filter is nullable and defaults to null, so a call with no arguments passes no
        /// filter values; measureOutPutType takes the MeasureOutPutType enum, while FaultEvaluation
        /// stores it as a nullable int.
        /// </summary>
        Task<int> GetCountAsync(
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
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Differs from the count only by sorting and paging; with skipCount 0 and maxResultCount
        /// int.MaxValue as defaults, one call returns every match.
        /// </summary>
        Task<List<DeviceFaultReview>> GetListWithDetailsAsync(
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
            string sorting = null,
            int skipCount = 0,
            int maxResultCount = int.MaxValue,
            CancellationToken cancellationToken = default);
    }
}
