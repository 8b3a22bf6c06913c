/*
 * Looks up risk assessments by name through EF Core, adding that one query to the generic ABP
 * repository it derives from.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
 
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Jalrinix.DeviceManagement.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.RiskAssessments
{
    public class EfCoreRiskAssessmentRepository : EfCoreRepository<DeviceManagementDbContext, RiskAssessment, Guid>, IRiskAssessmentRepository
    {      
		public EfCoreRiskAssessmentRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
		: base(dbContextProvider)
		{
		}

		
		/// <summary>
		/// The equality is translated to SQL, so whether case matters depends on the database
		/// collation. No ordering is applied, so duplicate names return any one of them, and no
		/// match returns null.
		/// </summary>
		public async Task<RiskAssessment> FindByNameAsync(string name, CancellationToken cancellationToken = default)
		{
			return await (await GetQueryableAsync())
				.Where(t => t.Name == name)
	            .FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
        }
    }
}
