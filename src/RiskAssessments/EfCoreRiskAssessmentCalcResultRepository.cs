/*
 * Reads stored risk assessment calculation results through EF Core, building on the ABP generic
 * repository. Both queries start from a fresh queryable and narrow it with filters. A blank string
 * or an absent Guid argument adds no filter, so leaving out a criterion widens the result rather
 * than emptying it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Volo.Abp;
using Volo.Abp.EntityFrameworkCore;
 
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Jalrinix.DeviceManagement.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.RiskAssessments
{
    public class EfCoreRiskAssessmentCalcResultRepository : EfCoreRepository<DeviceManagementDbContext, RiskAssessmentCalcResult, Guid>, IRiskAssessmentCalcResultRepository
    {      
		public EfCoreRiskAssessmentCalcResultRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
		: base(dbContextProvider)
		{
		}

		
		/// <summary>
		/// Submitter and business data id always filter, and the type name filters only when it is
		/// non-blank. No ordering is applied, so when several rows match, the returned row is
		/// whichever the database yields first; when none match, the result is null.
		/// </summary>
		public async Task<RiskAssessmentCalcResult> FindBySubmiterAsync(Guid submiterId, string businessDataId, string businessTypeName = null, CancellationToken cancellationToken = default)
		{
			return await (await GetQueryableAsync())
				.Where(t => t.SubmiterId == submiterId)
				.Where(t => t.BusinessDataId == businessDataId)
				.WhereIf(!businessTypeName.IsNullOrWhiteSpace(),t=>t.BusinessTypeName == businessTypeName)
	            .FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
		}
		
		/// <summary>
		/// Every criterion is optional and the filters combine with AND. With all arguments left at
		/// their defaults, no filter is added and every stored result is returned.
		/// </summary>
		public async Task<List<RiskAssessmentCalcResult>> GetListAsync(
			string businessDataId = null,
			string businessTypeName = null,
			Guid? submiterId = null,
			Guid? riskAssessmentId = null,
			CancellationToken cancellationToken = default)
		{
			return await (await GetQueryableAsync())
				.WhereIf(!businessDataId.IsNullOrWhiteSpace(), t => t.BusinessDataId == businessDataId)
				.WhereIf(!businessTypeName.IsNullOrWhiteSpace(), t => t.BusinessTypeName == businessTypeName)
				.WhereIf(submiterId.HasValue, t => t.SubmiterId == submiterId.Value)
				.WhereIf(riskAssessmentId.HasValue, t => t.RiskAssessmentId == riskAssessmentId)
				.ToListAsync(GetCancellationToken(cancellationToken));
		}
    }
}
