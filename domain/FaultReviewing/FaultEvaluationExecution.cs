using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.FaultReviewing
{
    /// <summary>
    /// An execution step of a fault evaluation.
    /// </summary>
    public class FaultEvaluationExecution : Entity<Guid>
    {
        public virtual Guid FaultEvaluationId { get; set; }
    }
}
