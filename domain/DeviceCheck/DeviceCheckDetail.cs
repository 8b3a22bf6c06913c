using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.DeviceCheck
{
    /// <summary>
    /// A detail row of a device check plan.
    /// </summary>
    public class DeviceCheckDetail : AggregateRoot<Guid>
    {
        public virtual Guid DeviceCheckPlanId { get; set; }
    }
}
