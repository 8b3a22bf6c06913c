/*
 * Declares how RiskRank rows are found: by id, by the id of their range, or by a score.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.RiskRanks
{
    /// <summary>
    /// Stores risk ranks and finds the rank for a score.
    /// </summary>
    public interface IRiskRankRepository : IRepository<RiskRank, Guid>
    {
        /// <summary>
        /// The id parameter is nullable here.
        /// </summary>
        Task<RiskRank> FindAsync(Guid? id, CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes the id of a RiskRankScope, not the id of a rank.
        /// </summary>
        Task<RiskRank> FindByScopeIdAsync(Guid riskRankScopeId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes a decimal score rather than an id.
        /// </summary>
        Task<RiskRank> FindByScopeAsync(decimal scope, CancellationToken cancellationToken = default);

        /// <summary>
        /// With no arguments, asks for the first 1000 ranks.
        /// </summary>
        Task<List<RiskRank>> GetListAsync(int skipCount = 0, int maxResultCount = 1000, CancellationToken cancellationToken = default);
    }
}
