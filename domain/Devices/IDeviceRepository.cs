/*
 * Declares device storage with three queries over the same eight optional filters: ApplyFilter
 * hands back a query that has not run, while the count and the list run theirs, so passing the
 * same filters to each keeps a page, its total and any further query in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.Devices
{
    /// <summary>
    /// Stores devices and lists or counts them by filter.
    /// </summary>
    public interface IDeviceRepository : IRepository<Device, Guid>
    {
        /// <summary>
        /// Returns an IQueryable inside a Task, so the caller can add clauses before the query
        /// runs; details are off unless includeDetails is set.
        /// </summary>
        Task<IQueryable<Device>> ApplyFilter(
            string filterText = null,
            Guid? categoryId = null,
            Guid? supplierId = null,
            Guid? userId = null,
            Guid? organizationUnitId = null,
            string code = null,
            string serialNnumber = null,
            DeviceStatus? status = null,
            bool includeDetails = false);

        Task<long> GetCountAsync(
            string filterText = null,
            Guid? categoryId = null,
            Guid? supplierId = null,
            Guid? userId = null,
            Guid? organizationUnitId = null,
            string code = null,
            string serialNnumber = null,
            DeviceStatus? status = null,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// By default it skips nothing, takes up to int.MaxValue rows and loads no details, so a
        /// bare call returns every match.
        /// </summary>
        Task<List<Device>> GetListAsync(
            string filterText = null,
            Guid? categoryId = null,
            Guid? supplierId = null,
            Guid? userId = null,
            Guid? organizationUnitId = null,
            string code = null,
            string serialNnumber = null,
            DeviceStatus? status = null,
            string sorting = null,
            int maxResultCount = int.MaxValue,
            int skipCount = 0,
            bool includeDetails = false,
            CancellationToken cancellationToken = default);
    }
}
