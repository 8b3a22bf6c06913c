using System;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.RiskRanks
{
    /// <summary>
    /// Stores risk rank score ranges and finds one by value.
    /// </summary>
    public interface IRiskRankScopeRepository : IRepository<RiskRankScope, Guid>
    {
        Task<RiskRankScope> FindByValueAsync(decimal value, CancellationToken cancellationToken = default);

        Task<RiskRankScope> FindMaxValueAsync(CancellationToken cancellationToken = default);
    }
}
