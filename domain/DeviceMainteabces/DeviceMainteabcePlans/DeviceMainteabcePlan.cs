using System;
using Volo.Abp.Domain.Entities.Auditing;

namespace Jalrinix.DeviceManagement.DeviceMainteabces.DeviceMainteabcePlans
{
    /// <summary>
    /// A maintenance plan; once published its devices can be maintained.
    /// </summary>
    public class DeviceMainteabcePlan : CreationAuditedAggregateRoot<Guid>
    {
        public virtual string Name { get; set; }
        public virtual bool IsPublish { get; set; }
        public virtual DeviceMainteabcePlanState State { get; set; }
    }
}
