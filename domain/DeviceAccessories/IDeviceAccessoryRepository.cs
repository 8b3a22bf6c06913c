using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.DeviceAccessories
{
    /// <summary>
    /// Stores device accessories and finds those of one business record.
    /// </summary>
    public interface IDeviceAccessoryRepository : IRepository<DeviceAccessory, Guid>
    {
        Task<List<DeviceAccessory>> GetListByBusinessAsync(string entityTypeName, string entityId, CancellationToken cancellationToken = default);
    }
}
