/*
 * Declares storage for review results, found by device or by group within one review, or listed
 * whole for a review.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.DeviceReviews
{
    /// <summary>
    /// Stores the results of device reviews.
    /// </summary>
    public interface IDeviceReviewResultRepository : IRepository<DeviceReviewResult, Guid>
    {
        Task<DeviceReviewResult?> FindByDeviceIdAsync(Guid reviewId, Guid deviceId, bool includeDetails = true, CancellationToken cancellationToken = default);

        /// <summary>
        /// A group is matched by both its name and its id; the nullable return type marks that no
        /// match gives null.
        /// </summary>
        Task<DeviceReviewResult?> FindByGroupAsync(Guid reviewId, string group, Guid groupId, bool includeDetails = true, CancellationToken cancellationToken = default);

        Task<List<DeviceReviewResult>> GetListAllAsync(Guid reviewId, CancellationToken cancellationToken = default);
    }
}
