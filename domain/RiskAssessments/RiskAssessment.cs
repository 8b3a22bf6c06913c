/*
 * Declares the risk assessment aggregate root: a Guid key plus a settable name.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.RiskAssessments
{
    /// <summary>
    /// A risk assessment.
    /// </summary>
    public class RiskAssessment : AggregateRoot<Guid>
    {
        public virtual string Name { get; set; }
    }
}
