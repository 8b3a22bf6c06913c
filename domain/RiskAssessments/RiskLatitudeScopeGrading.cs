using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.RiskAssessments
{
    /// <summary>
    /// A grading of a risk dimension's score range.
    /// </summary>
    public class RiskLatitudeScopeGrading : Entity<Guid>
    {
        public virtual Guid RiskLatitudeScopeId { get; set; }
    }
}
