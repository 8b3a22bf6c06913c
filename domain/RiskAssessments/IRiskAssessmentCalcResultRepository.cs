/*
 * Declares how RiskAssessmentCalcResult rows are found, by submitter or by any mix of filters.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.RiskAssessments
{
    /// <summary>
    /// Stores calculated risk assessment results and finds or lists them.
    /// </summary>
    public interface IRiskAssessmentCalcResultRepository : IRepository<RiskAssessmentCalcResult, Guid>
    {
        /// <summary>
        /// Looks up a single result by submitter and business record; the business type name may be
        /// left null.
        /// </summary>
        Task<RiskAssessmentCalcResult> FindBySubmiterAsync(Guid submiterId, string businessDataId, string businessTypeName = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// All four filters are optional, and each defaults to null so the caller can leave it out.
        /// </summary>
        Task<List<RiskAssessmentCalcResult>> GetListAsync(
            string businessDataId = null,
            string businessTypeName = null,
            Guid? submiterId = null,
            Guid? riskAssessmentId = null,
            CancellationToken cancellationToken = default);
    }
}
