using System;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.DeviceCheck
{
    /// <summary>
    /// Stores the detail rows of device check plans.
    /// </summary>
    public interface IDeviceCheckDetailRepository : IRepository<DeviceCheckDetail, Guid>
    {
    }
}
