/*
 * Finds risk rank bands, each spanning an inclusive MinValue to MaxValue range, through EF Core on
 * the ABP generic repository. One query maps a value to its band; the other picks the band that
 * reaches the highest MaxValue.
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

namespace Jalrinix.DeviceManagement.RiskRanks
{
    public class EfCoreRiskRankScopeRepository : EfCoreRepository<DeviceManagementDbContext, RiskRankScope, Guid>, IRiskRankScopeRepository
    {      
		public EfCoreRiskRankScopeRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
		: base(dbContextProvider)
		{
		}

		
        /// <summary>
        /// Both bounds are inclusive, so with bands 0–10 and 10–20 a value of 10 matches both, and
        /// with no ordering either may be returned. A value outside every band gives null.
        /// </summary>
        public async Task<RiskRankScope> FindByValueAsync(decimal value, CancellationToken cancellationToken = default)
		{
			return await (await GetQueryableAsync())
				.Where(t=>t.MinValue <= value && t.MaxValue >= value)
	            .FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
		}
		
        /// <summary>
        /// The cast to decimal? lets MaxAsync return null on an empty table instead of throwing.
        /// </summary>
        public async Task<RiskRankScope> FindMaxValueAsync(CancellationToken cancellationToken = default)
		{
			// With no bands the maximum is null, and the second query then finds no band.
			var maxValue = await (await GetQueryableAsync())
				.MaxAsync(t => (decimal?)t.MaxValue, GetCancellationToken(cancellationToken));

            return await (await GetQueryableAsync())
	            .Where(t => t.MinValue <= maxValue && t.MaxValue >= maxValue)
	            .FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
        }
	}
}
