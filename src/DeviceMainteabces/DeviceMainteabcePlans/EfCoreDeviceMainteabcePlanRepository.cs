/*
 * Queries maintenance plans with optional filters, either counting them or returning one sorted
 * page. Both public methods build their query through the same private helper, so a count and its
 * matching page always apply identical conditions. GetListAsync then adds Dynamic LINQ sorting and
 * paging on top of that filtered query.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Jalrinix.DeviceManagement.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.DeviceMainteabces.DeviceMainteabcePlans
{
    public class EfCoreDeviceMainteabcePlanRepository : EfCoreRepository<DeviceManagementDbContext, DeviceMainteabcePlan, Guid>, IDeviceMainteabcePlanRepository
    {
        public EfCoreDeviceMainteabcePlanRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }

        /// <summary>
        /// Each WhereIf adds its condition only when its test holds, so a call with every argument
        /// null or blank returns all plans.
        /// </summary>
        private async Task<IQueryable<DeviceMainteabcePlan>> CreateGetListFilterQueryableAsync(
            string filter, DateTime? beginTime, DateTime? endTime, bool? isPublish, DeviceMainteabcePlanState? state = null, List<Guid> ids = null)
        {
            // Both time bounds are inclusive on CreationTime. When ids is non-null, the state
            // filter is skipped and only those ids whose state value is greater than Published
            // remain, so an empty list matches nothing. Name matching uses Contains, so a filter
            // of "pump" also matches "Water pump A".
            return (await GetQueryableAsync()).
                WhereIf(!filter.IsNullOrWhiteSpace(), x => x.Name.Contains(filter)).
                WhereIf(beginTime.HasValue, x => x.CreationTime >= beginTime.Value).
                WhereIf(endTime.HasValue, x => x.CreationTime <= endTime.Value).
                WhereIf(isPublish.HasValue, x => x.IsPublish == isPublish.Value).
                WhereIf(state.HasValue && ids==null, x => x.State == state.Value).
                WhereIf(ids != null, x => ids.Contains(x.Id) && x.State > DeviceMainteabcePlanState.Published);
        }
        /// <summary>
        /// Returns how many plans pass the filters that GetListAsync uses, without sorting or
        /// paging.
        /// </summary>
        public async Task<int> GetCountAsync(
            string filter, DateTime? beginTime, DateTime? endTime, bool? isPublish,
            DeviceMainteabcePlanState? state = null, List<Guid> ids = null)
        {
            var query = await CreateGetListFilterQueryableAsync(filter, beginTime, endTime, isPublish, state, ids);
            return await query.CountAsync();
        }
        /// <summary>
        /// A null or blank sorting falls back to newest first. The sorting string is parsed by Dynamic LINQ,
        /// so it must name real properties, e.g. "Name asc".
        /// </summary>
        public async Task<List<DeviceMainteabcePlan>> GetListAsync(
            string filter, DateTime? beginTime, DateTime? endTime, bool? isPublish,
            DeviceMainteabcePlanState? state = null, List<Guid> ids = null,
            string sorting = null, int skipCount = 0, int maxResultCount = int.MaxValue)
        {
            var query = await CreateGetListFilterQueryableAsync(filter, beginTime, endTime, isPublish, state, ids);
            // The default order reads "CreationTime desc". With
            // skipCount 20 and maxResultCount 10, rows 21 to 30 are returned; the defaults return
            // every row.
            return await query.OrderBy(string.IsNullOrWhiteSpace(sorting) ? nameof(DeviceMainteabcePlan.CreationTime) + " desc" : sorting).PageBy(skipCount, maxResultCount).ToListAsync();
        }
    }
}
