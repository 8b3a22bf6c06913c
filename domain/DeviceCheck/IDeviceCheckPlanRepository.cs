using System;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.DeviceCheck
{
    /// <summary>
    /// Stores device check plans.
    /// </summary>
    public interface IDeviceCheckPlanRepository : IRepository<DeviceCheckPlan, Guid>
    {
    }
}
