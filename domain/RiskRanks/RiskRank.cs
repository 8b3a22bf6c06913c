using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.RiskRanks
{
    /// <summary>
    /// A risk rank, with the score range it covers.
    /// </summary>
    public class RiskRank : AggregateRoot<Guid>
    {
        public virtual Guid RiskRanScopeId { get; set; }
        public virtual RiskRankScope RiskRankScope { get; set; }
    }
}
