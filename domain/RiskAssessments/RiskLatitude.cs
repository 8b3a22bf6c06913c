using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.RiskAssessments
{
    /// <summary>
    /// A risk dimension of a risk assessment, with its score ranges.
    /// </summary>
    public class RiskLatitude : AggregateRoot<Guid>
    {
        public virtual string Name { get; set; }
        public virtual Guid RiskAssessmentId { get; set; }
        public virtual ICollection<RiskLatitudeScope> RiskLatitudeScopes { get; set; } = new List<RiskLatitudeScope>();
    }
}
