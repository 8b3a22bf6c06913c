/*
 * Loads RiskLatitudeScope entities through EF Core. Each scope belongs to one latitude and owns a
 * collection of gradings. FindAsync and GetListAsync eager-load those gradings, while
 * FindByScopeAsync returns the bare scope row.
 */
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.RiskAssessments
{
    public class EfCoreRiskLatitudeScopeRepository : EfCoreRepository<DeviceManagementDbContext, RiskLatitudeScope, Guid>, IRiskLatitudeScopeRepository
    {
        public EfCoreRiskLatitudeScopeRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }
        /// <summary>
        /// 异步返回实体信息
        /// </summary>
        /// <param name="id">范围ID</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<RiskLatitudeScope> FindAsync(Guid id, CancellationToken cancellationToken = default)
        {
            // Include brings in the scope's gradings with the same query. Null is returned when no
            // scope has this id.
            return await (await GetQueryableAsync()).Where(t => t.Id == id).Include(t => t.RiskLatitudeScopeGradings).FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// Looks up the scope with exactly this decimal value under one latitude. For example,
        /// latitudeId L and scope 3.5 match only a row of L whose Scope equals 3.5. It returns null
        /// otherwise and does not load gradings.
        /// </summary>
        public async Task<RiskLatitudeScope> FindByScopeAsync(Guid latitudeId, decimal scope, CancellationToken cancellationToken = default)
        {
            return await (await GetQueryableAsync()).Where(t => t.LatitudeId == latitudeId && t.Scope == scope).FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// 根据纬度ID，返回 范围列表
        /// </summary>
        /// <param name="latitudeId">纬度ID</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<List<RiskLatitudeScope>> GetListAsync(Guid latitudeId, CancellationToken cancellationToken = default)
        {
            // Returns all scopes of the latitude with their gradings loaded, or an empty list when
            // it has none.
            return await (await GetQueryableAsync()).Where(t => t.LatitudeId == latitudeId).Include(t => t.RiskLatitudeScopeGradings).ToListAsync(GetCancellationToken(cancellationToken));
        }
    }
}
