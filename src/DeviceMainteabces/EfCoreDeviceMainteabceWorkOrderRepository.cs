/*
 * Reads work orders from the DeviceManagement EF Core context, building listings, counts and
 * statistics on one shared filtered query. GetCountAsync, GetListAsync and StatisticsAsync each
 * call SetFilter, which chains optional conditions so that a null or empty argument leaves the
 * query unrestricted, and then count or page the result. FindAsync, GetListByPackageAsync and
 * GetListByIdsAsync query the set directly without SetFilter. The package listing sorts by
 * BeginTime then WorkOrderName and skips orders with no PackageId, and the id listing returns an
 * empty list for empty ids. The Clock property supplies the current time for the deferred-state
 * conditions.
 */
using Jalrinix.DeviceManagement.EntityFrameworkCore;

using Microsoft.EntityFrameworkCore;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;

using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Timing;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// Repository for DeviceMainteabceWorkOrder keyed by Guid; the base EfCoreRepository supplies
    /// the GetQueryableAsync and GetCancellationToken used by the queries here.
    /// </summary>
    public class EfCoreDeviceMainteabceWorkOrderRepository
        : EfCoreRepository<DeviceManagementDbContext, DeviceMainteabceWorkOrder, Guid>, IDeviceMainteabceWorkOrderRepository
    {
        /// <summary>
        /// Read only as Clock.Now in SetFilter and StatisticsAsync, and passed as a value into the
        /// deferred specifications, so they compare against the time at which the query is built.
        /// </summary>
        public IClock Clock { get; set; }

        /// <summary>
        /// The DbContext comes from the provider through the base class; no state is kept here
        /// besides Clock.
        /// </summary>
        public EfCoreDeviceMainteabceWorkOrderRepository(
            IDbContextProvider<DeviceManagementDbContext>
            dbContextProvider) : base(dbContextProvider)
        { }

        /// <summary>
        /// 统计数量
        /// </summary>
        /// <param name="filter">过滤条件</param>
        /// <param name="states">状态</param>
        /// <param name="deviceMainteabceType">工单类型</param>
        /// <param name="organizationUnitIds">组织机构Id</param>
        /// <param name="auditor"></param>
        /// <param name="systemTypeId">系统类型</param>
        /// <param name="deviceInstanceModelId">设备规格Id</param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="isDeferred"></param>
        /// <param name="ids"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<int> GetCountAsync(
            string filter = null,
            WorkOrderState[] states = null,
            DeviceMainteabceType? deviceMainteabceType = null,
            List<Guid> organizationUnitIds = null,
            Guid? auditor = null,
            Guid? systemTypeId = null,
            Guid? deviceInstanceModelId = null,
            DateTime? beginDate = null,
            DateTime? endDate = null,
            bool? isDeferred = null,
            List<Guid> ids = null,
            CancellationToken cancellationToken = default)
        {
            // Arguments are passed by position, and SetFilter orders them differently from this
            // signature, with systemTypeId and deviceInstanceModelId before auditor. All three are
            // Guid?, so reordering either parameter list would still compile but silently swap
            // filters.
            var queryable = await SetFilter(filter, states, deviceMainteabceType, organizationUnitIds, systemTypeId, deviceInstanceModelId, auditor, beginDate, endDate,isDeferred, ids);
            // Counts the filtered rows with no ordering or paging, so it matches the total that
            // GetListAsync pages through for the same arguments.
            return await queryable.CountAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// Overrides the base lookup with includeDetails defaulting to true here; returns null when
        /// no work order has the given id instead of throwing.
        /// </summary>
        public override async Task<DeviceMainteabceWorkOrder> FindAsync(Guid id, bool includeDetails = true,
            CancellationToken cancellationToken = default)
        {
            return await (await GetQueryableAsync()).Where(t => t.Id == id)
                .IncludeDetails(includeDetails).FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="filter">过滤器</param>
        /// <param name="states">状态</param>
        /// <param name="deviceMainteabceType">工单类型</param>
        /// <param name="organizationUnitIds">组织机构Id</param>
        /// <param name="auditor"></param>
        /// <param name="systemTypeId">系统类型</param>
        /// <param name="deviceInstanceModelId">设备规格Id </param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="isDeferred"></param>
        /// <param name="ids"></param>
        /// <param name="sorting">排序</param>
        /// <param name="skipCount">跳过数量</param>
        /// <param name="maxResultCount">最大数量</param>
        /// <param name="includeDetails">是否包含详情（级联）</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<List<DeviceMainteabceWorkOrder>> GetListAsync(
            string filter = null,
            WorkOrderState[] states = null,
            DeviceMainteabceType? deviceMainteabceType = null,
            List<Guid> organizationUnitIds = null,
            Guid? auditor = null,
            Guid? systemTypeId = null,
            Guid? deviceInstanceModelId = null,
            DateTime? beginDate = null,
            DateTime? endDate = null,
            bool? isDeferred = null,
            List<Guid> ids = null,
            string sorting = null,
            int skipCount = 0,
            int maxResultCount = 1000,
            bool includeDetails = false,
            CancellationToken cancellationToken = default)
        {
            // Same filter and argument order as GetCountAsync, so a page and its total count stay
            // consistent.
            var queryable = await SetFilter(filter, states, deviceMainteabceType, organizationUnitIds, systemTypeId, deviceInstanceModelId, auditor, beginDate, endDate, isDeferred, ids);
            // The sorting string is parsed by System.Linq.Dynamic.Core, so it must name entity
            // properties with an optional asc or desc; a blank value falls back to newest
            // CreationTime first. PageBy skips skipCount rows and takes at most maxResultCount, so
            // skipCount 20 with maxResultCount 10 returns rows 21 to 30 of the sorted result.
            return await queryable
                .OrderBy(string.IsNullOrWhiteSpace(sorting) ? $"{nameof(DeviceMainteabceWorkOrder.CreationTime)} desc" : sorting)
                .IncludeDetails(includeDetails)
                .PageBy(skipCount, maxResultCount)
                .ToListAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// Builds the shared query: each WhereIf applies its condition only when its argument is
        /// present, so all nulls leave every work order in. Both dates bound BeginTime inclusively,
        /// so beginDate equal to endDate keeps only orders starting exactly then. A given
        /// systemTypeId, deviceInstanceModelId or organizationUnitIds list excludes orders whose
        /// matching field is null, and an empty states, organizationUnitIds or ids collection is
        /// treated like null. A whitespace-only filter is not empty, so it still applies the filter
        /// specification.
        /// </summary>
        private async Task<IQueryable<DeviceMainteabceWorkOrder>> SetFilter(
            string filter = null,
            WorkOrderState[] states = null,
            DeviceMainteabceType? deviceMainteabceType = null,
            List<Guid> organizationUnitIds = null,
            Guid? systemTypeId = null,
            Guid? deviceInstanceModelId = null,
            Guid? auditor = null,
            DateTime? beginDate = null,
            DateTime? endDate = null,
            bool? isDeferred = null,
            List<Guid> ids = null) => (await GetQueryableAsync())
                .IncludeDetails()
                .WhereIf(beginDate.HasValue, x => x.BeginTime >= beginDate.Value)
                .WhereIf(endDate.HasValue, x => x.BeginTime <= endDate.Value)
                .WhereIf(deviceMainteabceType.HasValue, x => x.Mainteabce.Type == deviceMainteabceType)
                .WhereIf(systemTypeId.HasValue, x => x.Mainteabce.SystemTypeId.HasValue && x.Mainteabce.SystemTypeId.Value == systemTypeId.Value)
                .WhereIf(deviceInstanceModelId.HasValue, x => x.Mainteabce.DeviceInstanceModelId.HasValue && x.Mainteabce.DeviceInstanceModelId.Value == deviceInstanceModelId.Value)
                .WhereIf(!filter.IsNullOrEmpty(), new WorkOrderFilterSpecification(filter))
                .WhereIf(!states.IsNullOrEmpty(), t => states.Contains(t.State))
                .WhereIf(!organizationUnitIds.IsNullOrEmpty(), x => x.OrganizationUnitId.HasValue && organizationUnitIds.Contains(x.OrganizationUnitId.Value))
                .WhereIf(auditor.HasValue, new WorkOrderIsAuditedSpecification(auditor))
                .WhereIf(isDeferred.HasValue, new WorkOrderIsDeferredSpecification(Clock.Now, isDeferred))
                .WhereIf(!ids.IsNullOrEmpty(), x => ids.Contains(x.Id));

        /// <summary>
        /// 统计数据
        /// </summary>
        /// <param name="auditor">审核员</param>
        /// <param name="filter">过滤条件</param>
        /// <param name="deviceMainteabceType">工单类型</param>
        /// <param name="organizationUnitIds">组织机构Id</param>
        /// <param name="systemTypeId">系统类型</param>
        /// <param name="deviceInstanceModelId">设备规格Id</param>
        /// <param name="beginDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <returns></returns>
        public async Task<WorkOrderStatisticsData> StatisticsAsync(
            Guid auditor,
            string filter = null,
            DeviceMainteabceType? deviceMainteabceType = null,
            List<Guid> organizationUnitIds = null,
            Guid? systemTypeId = null,
            Guid? deviceInstanceModelId = null,
            DateTime? beginDate = null,
            DateTime? endDate = null)
        {
            // States and auditor are passed as null, so the total and every bucket below cover all
            // states and auditors; the auditor argument is used only for the Audited count.
            var query = await SetFilter(filter, null, deviceMainteabceType, organizationUnitIds, systemTypeId, deviceInstanceModelId,null,beginDate,endDate);
            // Each property runs its own COUNT against the same base query with its specification
            // added on top, eight database round trips in sequence, and no cancellation token is
            // passed to any of them.
            return new WorkOrderStatisticsData
            {
                TotalCount = await query.CountAsync(),
                Completed = await query.CountAsync(new WorkOrderIsCompletedSpecification()),
                Auditing = await query.CountAsync(new WorkOrderIsAuditingSpecification()),
                Audited = await query.CountAsync(new WorkOrderIsAuditedSpecification(auditor)),
                Pending = await query.CountAsync(new WorkOrderIsPendingSpecification()),
                Processing = await query.CountAsync(new WorkOrderIsProcessingSpecification()),
                DeferredCompleted = await query.CountAsync(new WorkOrderIsDeferredCompletedSpecification()),
                DeferredUnfinished = await query.CountAsync(new WorkOrderIsDeferredPendingSpecification(Clock.Now))
            };
        }

        /// <summary>
        /// 根据计划列表
        /// </summary>
        /// <param name="packageId"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<List<DeviceMainteabceWorkOrder>> GetListByPackageAsync(
            Guid packageId,
            CancellationToken cancellationToken = default) =>
            await (await GetQueryableAsync())
                .Where(x => x.PackageId.HasValue && x.PackageId.Value == packageId)
                .IncludeDetails()
                .OrderBy(x => x.BeginTime)
                .ThenBy(x => x.WorkOrderName)
                .ToListAsync(GetCancellationToken(cancellationToken));

        /// <summary>
        /// 根据ID列表获取数据
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public async Task<List<DeviceMainteabceWorkOrder>> GetListByIdsAsync(IEnumerable<Guid> ids, bool includeDetails = false) =>
            await (await GetQueryableAsync())
            .Where(x => ids.Contains(x.Id))
            .IncludeDetails(includeDetails)
            .ToListAsync();
    }
}
