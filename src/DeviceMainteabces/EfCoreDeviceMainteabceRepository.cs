/*
 * Runs count, paged-list and unpaged-list queries for maintenance records, and all three narrow
 * the rows through the shared SetFilter so counts and pages agree. Each query starts from
 * GetQueryableAsync and is narrowed by SetFilter. The list queries may also pass through
 * IncludeDetails and are sorted by a dynamic LINQ string that defaults to CreationTime. Every
 * query runs with the caller's cancellation token. FindAsync is overridden to look a record up by
 * id with details requested unless the caller opts out.
 */
using Jalrinix.DeviceManagement.DeviceMainteabces;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.Audits;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    public class EfCoreDeviceMainteabceRepository :
        EfCoreRepository<DeviceManagementDbContext, DeviceMainteabce, Guid>,
        IDeviceMainteabceRepository
    {
        public EfCoreDeviceMainteabceRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }

        public override async Task<DeviceMainteabce> FindAsync(Guid id, bool includeDetails = true, CancellationToken cancellationToken = default)
        {
            // Returns null when no record has this id. The default of true requests details unless
            // the caller passes false, whereas the list methods default to false.
            return await (await GetQueryableAsync()).IncludeDetails(includeDetails).FirstOrDefaultAsync(t => t.Id == id, GetCancellationToken(cancellationToken));
        }

        public async Task<int> GetCountAsync(
            string filter = null,
            Guid? organizationUnitId = null,
            Guid? systemTypeId = null, 
            Guid? deviceInstanceModelId = null,
            DeviceMainteabceType? type = null,
            AuditState? auditState = null,
            List<Guid> ids = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            var query = await GetQueryableAsync();
            // Applies the same filters as GetListAsync, so this count matches the total across its
            // pages.
            query = SetFilter(query, filter, organizationUnitId, systemTypeId, deviceInstanceModelId, type, auditState, ids);
            return await query.CountAsync(GetCancellationToken(cancellationToken));
        }
        public async Task<List<DeviceMainteabce>> GetListAsync(
            string filter = null,
            Guid? organizationUnitId = null,
            Guid? systemTypeId = null,

            Guid? deviceInstanceModelId = null,
            DeviceMainteabceType? type = null,
            AuditState? auditState = null,
            List<Guid> ids = null,
            string sorting = null,
            int maxResultCount = int.MaxValue,
            int skipCount = default(int),
            bool includeDetails = false,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            var query = await GetQueryableAsync();
            query = SetFilter(query, filter, organizationUnitId, systemTypeId, deviceInstanceModelId, type, auditState, ids);

            // Sorting is a dynamic LINQ string such as "CreationTime desc", and a null or blank
            // value falls back to CreationTime ascending. PageBy skips skipCount rows and takes
            // maxResultCount, and its int.MaxValue default returns every remaining row.
            return await query
                .IncludeDetails(includeDetails)
                .OrderBy(string.IsNullOrWhiteSpace(sorting) ? nameof(DeviceMainteabce.CreationTime) : sorting)
                .PageBy(skipCount, maxResultCount).ToListAsync(GetCancellationToken(cancellationToken));
        }
        /// <summary>
        /// Each WhereIf adds its predicate only when its condition holds, so an omitted argument
        /// leaves the query unrestricted on that column.
        /// </summary>
        private static IQueryable<DeviceMainteabce> SetFilter(IQueryable<DeviceMainteabce> query,
            string filter = null,
          Guid? organizationUnitId = null,
            Guid? systemTypeId = null,
          Guid? deviceInstanceModelId = null,
          DeviceMainteabceType? type = null,
          AuditState? auditState = null,
          List<Guid> ids = null)
        {
            // Optional id columns must be set and equal to match. A non-empty ids list drops the
            // audit-state filter and keeps only the listed ids. An empty but non-null list keeps
            // the audit-state filter, but its Contains test matches nothing, so the result is
            // empty.
            return query
                .WhereIf(!filter.IsNullOrEmpty(), new DeviceMainteabceFilterSpecification(filter).ToExpression())
    .WhereIf(organizationUnitId.HasValue, x => x.OrganizationUnitId.HasValue && x.OrganizationUnitId == organizationUnitId.Value)
    .WhereIf(systemTypeId.HasValue, x => x.SystemTypeId.HasValue && x.SystemTypeId == systemTypeId.Value)
                .WhereIf(deviceInstanceModelId.HasValue, x => x.DeviceInstanceModelId.HasValue && x.DeviceInstanceModelId == deviceInstanceModelId)
                .WhereIf(type.HasValue, x => x.Type == type.Value)
                .WhereIf(auditState.HasValue && ids.IsNullOrEmpty(), x => x.AuditState == auditState.Value)
                .WhereIf(ids != null, x => ids.Contains(x.Id));
        }

        public async Task<List<DeviceMainteabce>> GetListAllAsync(
            string filter = null,
            
            Guid? organizationUnitId = null,
            Guid? systemTypeId = null,
            Guid? deviceInstanceModelId = null,
            DeviceMainteabceType? type = null,
            AuditState? auditState = null,
            string sorting = null,
            bool includeDetails = false,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            var query = await GetQueryableAsync();
            // No ids are passed, so the id filter stays off and auditState applies whenever it is
            // given.
            query = SetFilter(query, filter, organizationUnitId, systemTypeId, deviceInstanceModelId, type, auditState)
                .IncludeDetails(includeDetails);

            // No paging is applied, so every matching row loads. Sorting follows the same fallback
            // as GetListAsync.
            return await query.OrderBy(string.IsNullOrWhiteSpace(sorting) ? nameof(DeviceMainteabce.CreationTime) : sorting).ToListAsync(GetCancellationToken(cancellationToken));
        }
    }
}
