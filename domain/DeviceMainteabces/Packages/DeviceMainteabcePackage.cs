/*
 * Schedules one maintenance standard over a set of devices by start month, day and week, with a
 * progress state. Each Devices row points back to its package through DeviceMainteabcePackageId.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities.Auditing;

namespace Jalrinix.DeviceManagement.DeviceMainteabces.Packages
{
    /// <summary>
    /// A schedule that applies a maintenance standard at a month, week or day.
    /// </summary>
    public class DeviceMainteabcePackage : CreationAuditedAggregateRoot<Guid>
    {
        public virtual Guid DeviceMainteabceId { get; set; }
        public virtual DeviceMainteabce Mainteabce { get; set; }
        public virtual int StartMonth { get; set; }
        public virtual int Day { get; set; }
        public virtual int Week { get; set; }
        /// <summary>
        /// Starts as NotStarted, the enum's zero value, until it is set.
        /// </summary>
        public virtual DeviceMainteabcePackageState State { get; set; }
        public virtual ICollection<DeviceMainteabcePackageDevice> Devices { get; set; } = new List<DeviceMainteabcePackageDevice>();
    }
}
