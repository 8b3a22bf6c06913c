/*
 * Contract for reading the results submitted for a maintenance work order.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// Stores the results submitted for maintenance work orders.
    /// </summary>
    public interface IDeviceMainteabceWorkOrderResultRepository : IRepository<DeviceMainteabceWorkOrderResult, Guid>
    {
        /// <summary>
        /// Fetches the results of one work order by its id.
        /// </summary>
        Task<List<DeviceMainteabceWorkOrderResult>> GetListAsync(Guid workOrderId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes the same work order id as GetListAsync and returns its pending results.
        /// </summary>
        Task<List<DeviceMainteabceWorkOrderResult>> GetPendingAsync(Guid workOrderId, CancellationToken cancellationToken = default);
    }
}
