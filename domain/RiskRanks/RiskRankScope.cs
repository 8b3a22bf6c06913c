using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.RiskRanks
{
    /// <summary>
    /// A score range, each bound with its comparison symbol.
    /// </summary>
    public class RiskRankScope : AggregateRoot<Guid>
    {
        public virtual string MinSymbol { get; set; }
        public virtual decimal MinValue { get; set; }
        public virtual string MaxSymbol { get; set; }
        public virtual decimal MaxValue { get; set; }
    }
}
