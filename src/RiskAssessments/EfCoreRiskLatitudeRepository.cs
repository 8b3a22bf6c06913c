/*
 * Loads RiskLatitude entities through EF Core. Each latitude belongs to one risk assessment and
 * owns scopes, which in turn own gradings. FindAsync and GetListAsync eager-load that whole
 * two-level tree, while FindByNameAsync loads only the latitude row itself.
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
    public class EfCoreRiskLatitudeRepository : EfCoreRepository<DeviceManagementDbContext, RiskLatitude, Guid>, IRiskLatitudeRepository
    {
        public EfCoreRiskLatitudeRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }
        /// <summary>
        /// 异步返回实体信息
        /// </summary>
        /// <param name="id">纬度ID</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<RiskLatitude> FindAsync(Guid id, CancellationToken cancellationToken = default)
        {
            // Include and then ThenInclude pull in the scopes and each scope's gradings in the
            // same query. The result is null when no latitude has this id.
            return await (await GetQueryableAsync()).Where(t => t.Id == id).Include(t => t.RiskLatitudeScopes).ThenInclude(t => t.RiskLatitudeScopeGradings).FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
        }
        /// <summary>
        /// 异步返回实体信息
        /// </summary>
        /// <param name="name">纬度名称</param>
        /// <param name="riskassessmentId">风险评估ID</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<RiskLatitude> FindByNameAsync(string name, Guid riskassessmentId, CancellationToken cancellationToken = default)
        {
            // Names are compared exactly and only within the given assessment, so the same name
            // under another assessment is not found. Scopes and gradings are not eager-loaded
            // here.
            return await (await GetQueryableAsync()).Where(t => t.Name == name && t.RiskAssessmentId == riskassessmentId).FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// 根据风险评估ID，返回 纬度列表
        /// </summary>
        /// <param name="riskassessmentId">风险评估ID</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<List<RiskLatitude>> GetListAsync(Guid riskassessmentId, CancellationToken cancellationToken = default)
        {
            // Returns every latitude of the assessment with its scopes and gradings loaded, or an
            // empty list when it has none. No ordering is applied.
            return await (await GetQueryableAsync()).Where(t => t.RiskAssessmentId == riskassessmentId).Include(t => t.RiskLatitudeScopes).ThenInclude(t => t.RiskLatitudeScopeGradings).ToListAsync(GetCancellationToken(cancellationToken));
        }
    }
}
