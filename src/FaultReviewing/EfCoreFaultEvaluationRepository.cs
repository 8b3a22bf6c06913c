/*
 * Repository for fault evaluations, backed by DeviceManagementDbContext through ABP's context
 * provider. It overrides the details query to also load each evaluation's execution steps. The
 * lookup by fault review builds on that query, so the evaluation it returns already has its
 * executions loaded.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;
using System.Threading;
using Volo.Abp;

namespace Jalrinix.DeviceManagement.FaultReviewing;

/// <summary>
/// 故障评估（EF）仓储.
/// </summary>
public class EfCoreFaultEvaluationRepository : EfCoreRepository<DeviceManagementDbContext, FaultEvaluation,
    Guid>, IFaultEvaluationRepository
{
    public EfCoreFaultEvaluationRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider) : base(
        dbContextProvider)
    {
    }

    /// <summary>
    /// 包含详细信息的查询.
    /// </summary>
    /// <returns></returns>
    public override async Task<IQueryable<FaultEvaluation>> WithDetailsAsync()
    {
        // Include makes EF Core load the FaultEvaluationExecutions collection together with each
        // evaluation.
        return (await base.WithDetailsAsync()).Include(t => t.FaultEvaluationExecutions);
    }

    /// <summary>
    /// 获取指定故障检修的故障评估信息.
    /// </summary>
    /// <param name="faultReviewId"> 故障检修ID.</param>
    /// <param name="cancellationToken">取消操作Token.</param>
    /// <returns></returns>
    public async Task<FaultEvaluation?> FindByReviewAsync(Guid faultReviewId,
        CancellationToken cancellationToken = default)
    {
        // Returns null when no evaluation has this review id; if several match, no ordering is
        // applied, so which one is returned is not fixed.
        return await (await WithDetailsAsync()).FirstOrDefaultAsync(x => x.FaultReviewId == faultReviewId,
            GetCancellationToken(cancellationToken));
    }
}
