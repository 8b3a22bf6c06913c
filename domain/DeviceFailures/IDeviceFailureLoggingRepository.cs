/*
 * Contract for storing device failure loggings and finding them by filter. The count and list
 * methods take the same filter parameters. A caller can pass identical values to both to page a
 * list and report its total. The id lookup is separate.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.FailureModes;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.DeviceFailures
{
    /// <summary>
    /// Stores device failure loggings and lists or counts them by filter.
    /// </summary>
    public interface IDeviceFailureLoggingRepository : IRepository<DeviceFailureLogging, Guid>
    {
        Task<int> GetCountAsync(
            string filter = null,
            Guid? deviceId = null,
            Guid? orderId = null,
            FailureReasonType? reasonType = null,
            string failureCode = null,
            bool? isNewFailure = null,
            DateTime? beginTime = null,
            DateTime? endTime = null,
            List<string> deviceCodes = null,
            bool? isReviewed = null,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Defaults of skip 0 and take int.MaxValue return the whole filtered set. In this
        /// signature maxResultCount comes before skipCount, so positional callers must keep that
        /// order.
        /// </summary>
        Task<List<DeviceFailureLogging>> GetListAsync(
            string filter = null,
            Guid? deviceId = null,
            Guid? orderId = null,
            FailureReasonType? reasonType = null,
            string failureCode = null,
            bool? isNewFailure = null,
            DateTime? beginTime = null,
            DateTime? endTime = null,
            List<string> deviceCodes = null,
            bool? isReviewed = null,
            string sorting = null,
            int maxResultCount = int.MaxValue,
            int skipCount = 0,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes a nullable id and has no cancellation token, unlike the two filter methods above.
        /// </summary>
        Task<DeviceFailureLogging> GetByIdAsync(Guid? id);
    }
}
