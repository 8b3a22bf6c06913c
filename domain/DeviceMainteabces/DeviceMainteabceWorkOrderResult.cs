using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// A result submitted for a maintenance work order, with its review state.
    /// </summary>
    public class DeviceMainteabceWorkOrderResult : AggregateRoot<Guid>
    {
        public virtual Guid WorkOrderId { get; set; }
        public virtual AuditState AuditState { get; set; }
        public virtual ICollection<DeviceMainteabceWorkOrderResultSparePart> SpareParts { get; set; } = new List<DeviceMainteabceWorkOrderResultSparePart>();
    }
}
