using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.DeviceCheck
{
    /// <summary>
    /// A device check plan, with its detail and result rows.
    /// </summary>
    public class DeviceCheckPlan : AggregateRoot<Guid>
    {
        public virtual ICollection<DeviceCheckDetail> DeviceCheckDetails { get; set; } = new List<DeviceCheckDetail>();
        public virtual ICollection<DeviceCheckResult> DeviceCheckResults { get; set; } = new List<DeviceCheckResult>();
    }
}
