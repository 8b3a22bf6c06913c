using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities.Auditing;

namespace Jalrinix.DeviceManagement.FailureModes
{
    /// <summary>
    /// A reason for a failure mode, with its measures.
    /// </summary>
    public class FailureReason : CreationAuditedAggregateRoot<Guid>
    {
        public virtual Guid FailureModeId { get; set; }
        public virtual string Code { get; set; }
        public virtual string Name { get; set; }
        public virtual ICollection<FailureReasonMeasure> FailureReasonMeasures { get; set; } = new List<FailureReasonMeasure>();
    }
}
