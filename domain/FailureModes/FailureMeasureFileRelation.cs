using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.FailureModes
{
    /// <summary>
    /// A file attached to a failure reason measure.
    /// </summary>
    public class FailureMeasureFileRelation : Entity<Guid>
    {
        public virtual Guid FailureReasonMeasureId { get; set; }
    }
}
