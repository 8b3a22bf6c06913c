using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.Audits
{
    /// <summary>
    /// A review of a maintenance work order by an auditor.
    /// </summary>
    public class AuditRecord : Entity<Guid>
    {
        public virtual Guid DeviceMainteabceWorkOrderId { get; set; }
        public virtual Guid AuditorId { get; set; }
    }
}
