using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.DeviceCheck
{
    /// <summary>
    /// A result row of a device check plan.
    /// </summary>
    public class DeviceCheckResult : AggregateRoot<Guid>
    {
        public virtual Guid DeviceCheckPlanId { get; set; }
    }
}
