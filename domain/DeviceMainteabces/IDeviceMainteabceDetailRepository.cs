/*
 * Contract that counts and lists the device lines of one maintenance standard.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// Stores the device lines of maintenance standards.
    /// </summary>
    public interface IDeviceMainteabceDetailRepository : IRepository<DeviceMainteabceDetail, Guid>
    {
        /// <summary>
        /// The standard id is required. The text filter defaults to an empty string rather than
        /// null.
        /// </summary>
        Task<int> GetCountAsync(Guid deviceMainteabceId, string filter = "", CancellationToken cancellationToken = new CancellationToken());

        /// <summary>
        /// Unlike most list methods here, the default page size is 1000 rows. A standard with more
        /// lines needs a larger maxResultCount or further pages.
        /// </summary>
        Task<List<DeviceMainteabceDetail>> GetListAsync(Guid deviceMainteabceId, string filter = "", int skipCount = 0,
            int maxResultCount = 1000, CancellationToken cancellationToken = new CancellationToken());
    }
}
