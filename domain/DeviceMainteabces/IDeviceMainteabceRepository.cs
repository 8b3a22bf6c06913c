/*
 * Contract for querying maintenance standards. One method counts them and two list them. All three
 * accept the same core filters: text, organization unit, system type, device instance model, kind
 * and review state.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// Stores maintenance standards.
    /// </summary>
    public interface IDeviceMainteabceRepository : IRepository<DeviceMainteabce, Guid>
    {
        /// <summary>
        /// Accepts the same filters as GetListAsync, including ids. A caller can pair the two calls
        /// to page a list and report its total.
        /// </summary>
        Task<int> GetCountAsync(
            string filter = null,
            Guid? organizationUnitId = null,
            Guid? systemTypeId = null,
            Guid? deviceInstanceModelId = null,
            DeviceMainteabceType? type = null,
            AuditState? auditState = null,
            List<Guid> ids = null,
            CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Here maxResultCount comes before skipCount. The defaults return the whole filtered set.
        /// Owned collections are requested only when includeDetails is true.
        /// </summary>
        Task<List<DeviceMainteabce>> GetListAsync(
            string filter = null,
            Guid? organizationUnitId = null,
            Guid? systemTypeId = null,
            Guid? deviceInstanceModelId = null,
            DeviceMainteabceType? type = null,
            AuditState? auditState = null,
            List<Guid> ids = null,
            string sorting = null,
            int maxResultCount = int.MaxValue,
            int skipCount = default(int),
            bool includeDetails = false,
            CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Has no id list and no paging parameters. This makes it the unpaged counterpart of
        /// GetListAsync, with sorting and includeDetails still available.
        /// </summary>
        Task<List<DeviceMainteabce>> GetListAllAsync(
            string filter = null,
            Guid? organizationUnitId = null,
            Guid? systemTypeId = null,
            Guid? deviceInstanceModelId = null,
            DeviceMainteabceType? type = null,
            AuditState? auditState = null,
            string sorting = null,
            bool includeDetails = false,
            CancellationToken cancellationToken = default(CancellationToken));
    }
}
