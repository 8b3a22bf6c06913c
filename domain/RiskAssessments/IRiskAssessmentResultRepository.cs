/*
 * Declares storage for RiskAssessmentResult rows and a filtered list over them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.RiskAssessments
{
    /// <summary>
    /// Stores risk assessment results and lists them by filter.
    /// </summary>
    public interface IRiskAssessmentResultRepository : IRepository<RiskAssessmentResult, Guid>
    {
        /// <summary>
        /// Takes the same four filters as the calculated-result list, plus riskLatitudeId, which
        /// narrows the list to one risk dimension.
        /// </summary>
        Task<List<RiskAssessmentResult>> GetListAsync(
            string businessDataId = null,
            string businessTypeName = null,
            Guid? submiterId = null,
            Guid? riskAssessmentId = null,
            Guid? riskLatitudeId = null,
            CancellationToken cancellationToken = default);
    }
}
