using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.FailureModes
{
    /// <summary>
    /// A corrective measure of a failure reason, with its file relations.
    /// </summary>
    public class FailureReasonMeasure : AggregateRoot<Guid>
    {
        public virtual Guid FailureReasonId { get; set; }
        public virtual ICollection<FailureMeasureFileRelation> FailureMeasureFileRelations { get; set; } = new List<FailureMeasureFileRelation>();
    }
}
