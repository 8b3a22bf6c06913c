/*
 * Reads the results recorded against a single work order, each loaded with its SpareParts
 * collection. GetListAsync returns all of them and GetPendingAsync only those whose AuditState is
 * Untreated. Neither applies an ordering, so the order of the results is whatever the database
 * returns.
 */
using Jalrinix.DeviceManagement.EntityFrameworkCore;

using Microsoft.EntityFrameworkCore;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// Repository for DeviceMainteabceWorkOrderResult keyed by Guid, built on the ABP EF Core base
    /// repository.
    /// </summary>
    public class EfCoreDeviceMainteabceWorkOrderResultRepository
        : EfCoreRepository<DeviceManagementDbContext, DeviceMainteabceWorkOrderResult, Guid>, IDeviceMainteabceWorkOrderResultRepository
    {
        public EfCoreDeviceMainteabceWorkOrderResultRepository(
            IDbContextProvider<DeviceManagementDbContext>
            dbContextProvider) : base(dbContextProvider)
        { }

        /// <summary>
        /// No matching results yields an empty list rather than null; only the SpareParts
        /// navigation is loaded, not the work order itself.
        /// </summary>
        public async Task<List<DeviceMainteabceWorkOrderResult>> GetListAsync(Guid workOrderId, CancellationToken cancellationToken = default)
            => await (await GetQueryableAsync()).Where(t => t.WorkOrderId == workOrderId).Include(x => x.SpareParts).ToListAsync(GetCancellationToken(cancellationToken));

        /// <summary>
        /// 获取待审核的列表
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<List<DeviceMainteabceWorkOrderResult>> GetPendingAsync(Guid workOrderId, CancellationToken cancellationToken = default)
            => await (await GetQueryableAsync())
            .Where(t => t.WorkOrderId == workOrderId)
            .Where(x=>x.AuditState== AuditState.Untreated)
            .Include(x => x.SpareParts).ToListAsync(GetCancellationToken(cancellationToken));
    }
}
