/*
 * Reads risk ranks for the device-management context and always loads each rank together with its
 * RiskRankScope. A rank can be looked up by its id, by its scope id, or by a score checked against
 * each scope's bounds in memory. There is also a paged list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.RiskRanks
{
    public class EfCoreRiskRankRepository : EfCoreRepository<DeviceManagementDbContext, RiskRank, Guid>, IRiskRankRepository
    {
        public EfCoreRiskRankRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }

        /// <summary>
        /// Returns the rank with this id and its scope, or null when no row matches.
        /// </summary>
        public async Task<RiskRank> FindAsync(Guid? id, CancellationToken cancellationToken = default)
        {
            var queryable = await GetQueryableAsync();

            return await queryable
                .Include(t => t.RiskRankScope)
                .Where(t => t.Id == id)
                .FirstOrDefaultAsync(cancellationToken: GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// Matches on RiskRanScopeId and returns the first hit with no ordering, so if several
        /// ranks share one scope, which one comes back is not fixed.
        /// </summary>
        public async Task<RiskRank> FindByScopeIdAsync(Guid riskRankScopeId, CancellationToken cancellationToken = default)
        {
            var queryable = await GetQueryableAsync();

            return await queryable
                .Include(t => t.RiskRankScope)
                .Where(t => t.RiskRanScopeId == riskRankScopeId)
                .FirstOrDefaultAsync(cancellationToken: GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// 根据分值获取对应的风险等级
        /// </summary>
        public async Task<RiskRank> FindByScopeAsync(decimal scope, CancellationToken cancellationToken = default)
        {
            var queryable = await GetQueryableAsync();

            // Every rank is loaded and filtered in memory, because the bound test depends on the
            // symbol text stored with each scope.
            var riskRanks = await queryable.Include(x => x.RiskRankScope).ToListAsync(cancellationToken: GetCancellationToken(cancellationToken));

            foreach (var riskRank in riskRanks)
            {
                // A side whose symbol is neither "≤" nor "<" sets no limit on that side. Example:
                // a scope with MinValue 60 and MinSymbol "≤", and MaxValue 80 and MaxSymbol "<",
                // accepts 60 and 79.9 but skips 80.
                if (riskRank.RiskRankScope.MinSymbol == "≤")
                {
                    if (riskRank.RiskRankScope.MinValue > scope)
                    {
                        continue;
                    }
                }

                if (riskRank.RiskRankScope.MinSymbol == "<")
                {
                    if (riskRank.RiskRankScope.MinValue >= scope)
                    {
                        continue;
                    }
                }

                if (riskRank.RiskRankScope.MaxSymbol == "≤")
                {
                    if (riskRank.RiskRankScope.MaxValue < scope)
                    {
                        continue;
                    }
                }

                if (riskRank.RiskRankScope.MaxSymbol == "<")
                {
                    if (riskRank.RiskRankScope.MaxValue <= scope)
                    {
                        continue;
                    }
                }
                // The first rank in load order that passes every bound is returned.
                return riskRank;
            }

            // The result is null when no scope holds the score, which includes an empty table.
            return null;
        }

        /// <summary>
        /// Pages with skip and take, which default to the first 1000 rows, without an explicit
        /// ordering.
        /// </summary>
        public async Task<List<RiskRank>> GetListAsync(int skipCount = 0, int maxResultCount = 1000, CancellationToken cancellationToken = default)
        {
            var queryable = await GetQueryableAsync();

            return await queryable
                .Include(t => t.RiskRankScope)
                .PageBy(skipCount, maxResultCount)
                .ToListAsync(GetCancellationToken(cancellationToken));
        }
    }
}
