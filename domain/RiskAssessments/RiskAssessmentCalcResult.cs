using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.RiskAssessments
{
    /// <summary>
    /// A calculated result of a risk assessment for a business record.
    /// </summary>
    public class RiskAssessmentCalcResult : AggregateRoot<Guid>
    {
        public virtual Guid SubmiterId { get; set; }
        public virtual string BusinessDataId { get; set; }
        public virtual string BusinessTypeName { get; set; }
        public virtual Guid RiskAssessmentId { get; set; }
    }
}
