/*
 * Declares reads of RiskLatitude dimensions by id, by name, or by assessment.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.RiskAssessments
{
    /// <summary>
    /// Stores risk dimensions and reads them with their ranges and gradings.
    /// </summary>
    public interface IRiskLatitudeRepository : IRepository<RiskLatitude, Guid>
    {
        /// <summary>
        /// Takes an id only, plus cancellation.
        /// </summary>
        Task<RiskLatitude> FindAsync(Guid id, CancellationToken cancellationToken = default);

        /// <summary>
        /// The name is looked up within one risk assessment, so the assessment id is required.
        /// </summary>
        Task<RiskLatitude> FindByNameAsync(string name, Guid riskassessmentId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Lists the dimensions of one risk assessment.
        /// </summary>
        Task<List<RiskLatitude>> GetListAsync(Guid riskassessmentId, CancellationToken cancellationToken = default);
    }
}
