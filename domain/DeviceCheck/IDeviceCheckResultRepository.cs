using System;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.DeviceCheck
{
    /// <summary>
    /// Stores the result rows of device check plans.
    /// </summary>
    public interface IDeviceCheckResultRepository : IRepository<DeviceCheckResult, Guid>
    {
    }
}
