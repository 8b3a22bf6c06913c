/*
 * Declares device review storage with a count and a paged list that take the same seven optional
 * filters, so one set of arguments gives both a page and its total.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.DeviceReviews
{
    /// <summary>
    /// Stores device reviews.
    /// </summary>
    public interface IDeviceReviewRepository : IRepository<DeviceReview, Guid>
    {
        Task<int> GetCountAsync(
            string? filter = null,
            Guid? deviceId = null,
            string? organizationUnitName = null,
            string? devicePosition = null,
            DeviceReviewState? state = null,
            DateTime? beginTime = null,
            DateTime? endTime = null,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Unlike the count, this list loads details by default and returns at most 1000 rows
        /// unless maxResultCount is raised.
        /// </summary>
        Task<List<DeviceReview>> GetListAsync(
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
            CancellationToken cancellationToken = default);
    }
}
