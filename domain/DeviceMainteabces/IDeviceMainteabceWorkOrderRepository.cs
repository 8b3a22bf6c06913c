/*
 * Contract for querying maintenance work orders. The count and list methods share the same
 * filters. A states array admits several WorkOrderState values at once. An auditor id and an
 * isDeferred flag correspond to the audited and deferred specifications. A statistics call
 * summarizes one filtered set, and two lookups fetch orders by package or by ids.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// Stores maintenance work orders.
    /// </summary>
    public interface IDeviceMainteabceWorkOrderRepository : IRepository<DeviceMainteabceWorkOrder, Guid>
    {
        Task<int> GetCountAsync(
            string filter = null,
            WorkOrderState[] states = null,
            DeviceMainteabceType? deviceMainteabceType = null,
            List<Guid> organizationUnitIds = null,
            Guid? auditor = null,
            Guid? systemTypeId = null,
            Guid? deviceInstanceModelId = null,
            DateTime? beginDate = null,
            DateTime? endDate = null,
            bool? isDeferred = null,
            List<Guid> ids = null,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Unlike the count, this adds sorting, paging and includeDetails. The default page size is
        /// 1000, not int.MaxValue, so a call that omits maxResultCount can return fewer rows than
        /// GetCountAsync reports.
        /// </summary>
        Task<List<DeviceMainteabceWorkOrder>> GetListAsync(
            string filter = null,
            WorkOrderState[] states = null,
            DeviceMainteabceType? deviceMainteabceType = null,
            List<Guid> organizationUnitIds = null,
            Guid? auditor = null,
            Guid? systemTypeId = null,
            Guid? deviceInstanceModelId = null,
            DateTime? beginDate = null,
            DateTime? endDate = null,
            bool? isDeferred = null,
            List<Guid> ids = null,
            string sorting = null,
            int skipCount = 0,
            int maxResultCount = 1000,
            bool includeDetails = false,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// The auditor id is required here. There is no states or isDeferred parameter, because the
        /// result breaks counts down by state, review and delay instead.
        /// </summary>
        Task<WorkOrderStatisticsData> StatisticsAsync(
            Guid auditor,
            string filter = null,
            DeviceMainteabceType? deviceMainteabceType = null,
            List<Guid> organizationUnitIds = null,
            Guid? systemTypeId = null,
            Guid? deviceInstanceModelId = null,
            DateTime? beginDate = null,
            DateTime? endDate = null);

        /// <summary>
        /// Fetches every work order for one package id, with no paging.
        /// </summary>
        Task<List<DeviceMainteabceWorkOrder>> GetListByPackageAsync(
            Guid packageId,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Has no cancellation token. Owned collections are requested only when includeDetails is
        /// true.
        /// </summary>
        Task<List<DeviceMainteabceWorkOrder>> GetListByIdsAsync(IEnumerable<Guid> ids, bool includeDetails = false);
    }
}
