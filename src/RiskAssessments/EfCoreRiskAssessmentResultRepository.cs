/*
 * Lists risk assessment results through EF Core, extending the ABP generic repository with one
 * filtered query. An argument left null, or blank for strings, adds no condition, so callers
 * narrow the list by passing only the criteria they have.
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
    public class EfCoreRiskAssessmentResultRepository : EfCoreRepository<DeviceManagementDbContext, RiskAssessmentResult, Guid>, IRiskAssessmentResultRepository
    {      
		public EfCoreRiskAssessmentResultRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
		: base(dbContextProvider)
		{
		}

		
		/// <summary>
		/// The five filters combine with AND. For example, passing only riskAssessmentId and
		/// riskLatitudeId returns the results matching both ids, whatever their business data or
		/// submitter. With every argument defaulted, the whole table is returned, unordered.
		/// </summary>
		public async Task<List<RiskAssessmentResult>> GetListAsync(
			string businessDataId = null,
			string businessTypeName = null,
			Guid? submiterId = null,
			Guid? riskAssessmentId = null,
			Guid? riskLatitudeId = null,
			CancellationToken cancellationToken = default)
		{
			return await (await GetQueryableAsync())
				.WhereIf(!businessDataId.IsNullOrWhiteSpace(), t => t.BusinessDataId == businessDataId)
				.WhereIf(!businessTypeName.IsNullOrWhiteSpace(), x => x.BusinessTypeName == businessTypeName)
				.WhereIf(submiterId.HasValue, t => t.SubmiterId == submiterId.Value)
				.WhereIf(riskAssessmentId.HasValue, t => t.RiskAssessmentId == riskAssessmentId.Value)
				.WhereIf(riskLatitudeId.HasValue, t => t.RiskLatidudeId == riskLatitudeId.Value)
				.ToListAsync(GetCancellationToken(cancellationToken));
		}
	}
}
