using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.FaultReviewing
{
    /// <summary>
    /// The evaluation of a fault review, with its execution steps.
    /// </summary>
    public class FaultEvaluation : AggregateRoot<Guid>
    {
        public virtual Guid FaultReviewId { get; set; }
        public virtual int? MeasureOutPutType { get; set; }
        public virtual string Measure { get; set; }
        public virtual ICollection<FaultEvaluationExecution> FaultEvaluationExecutions { get; set; } = new List<FaultEvaluationExecution>();
    }
}
