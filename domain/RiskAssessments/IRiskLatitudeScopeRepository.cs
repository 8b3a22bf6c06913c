/*
 * Declares reads of RiskLatitudeScope ranges by id, by score, or by dimension.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.RiskAssessments
{
    /// <summary>
    /// Stores the score ranges of risk dimensions.
    /// </summary>
    public interface IRiskLatitudeScopeRepository : IRepository<RiskLatitudeScope, Guid>
    {
        /// <summary>
        /// Takes an id only, plus cancellation.
        /// </summary>
        Task<RiskLatitudeScope> FindAsync(Guid id, CancellationToken cancellationToken = default);

        /// <summary>
        /// Looks up the range of one dimension that matches a decimal score.
        /// </summary>
        Task<RiskLatitudeScope> FindByScopeAsync(Guid latitudeId, decimal scope, CancellationToken cancellationToken = default);

        /// <summary>
        /// Lists the ranges of one dimension, keyed by LatitudeId.
        /// </summary>
        Task<List<RiskLatitudeScope>> GetListAsync(Guid latitudeId, CancellationToken cancellationToken = default);
    }
}
