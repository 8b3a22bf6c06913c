using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.RiskAssessments
{
    /// <summary>
    /// A submitted result of a risk assessment for one risk dimension of a business record.
    /// </summary>
    public class RiskAssessmentResult : AggregateRoot<Guid>
    {
        public virtual string BusinessDataId { get; set; }
        public virtual string BusinessTypeName { get; set; }
        public virtual Guid SubmiterId { get; set; }
        public virtual Guid RiskAssessmentId { get; set; }
        public virtual Guid RiskLatidudeId { get; set; }
    }
}
