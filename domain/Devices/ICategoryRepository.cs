/*
 * Declares device category storage with a list and a count that share the filter text and parent
 * id, so a page and its total come from the same filters.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.Devices
{
    /// <summary>
    /// Stores device categories and lists or counts them by filter.
    /// </summary>
    public interface ICategoryRepository : IRepository<DeviceCategory, Guid>
    {
        /// <summary>
        /// With skipCount 0 and maxResultCount int.MaxValue as defaults, a call with no paging
        /// returns every match in one list.
        /// </summary>
        Task<List<DeviceCategory>> GetListAsync(
            string filterText = null,
            Guid? parentId = null,
            string sorting = null,
            int maxResultCount = int.MaxValue,
            int skipCount = 0,
            CancellationToken cancellationToken = default);

        Task<long> GetCountAsync(string filterText = null, Guid? parentId = null, CancellationToken cancellationToken = default);
    }
}
