using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.RiskAssessments
{
    /// <summary>
    /// A score range of a risk dimension, with its gradings.
    /// </summary>
    public class RiskLatitudeScope : AggregateRoot<Guid>
    {
        public virtual Guid LatitudeId { get; set; }
        public virtual decimal Scope { get; set; }
        public virtual ICollection<RiskLatitudeScopeGrading> RiskLatitudeScopeGradings { get; set; } = new List<RiskLatitudeScopeGrading>();
    }
}
