/*
 * Reads device categories from the database through Entity Framework Core. Results can be narrowed
 * by optional text and by parent id, then returned either as a sorted, paged list or as a count.
 * Both public methods pass their query through ApplyFilter, so a list and its total count use the
 * same conditions. The sorting string is parsed at run time by System.Linq.Dynamic.Core.
 */
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.Devices
{
    /// <summary>
    /// Serves ICategoryRepository on top of ABP's generic repository for DeviceCategory entities
    /// keyed by Guid.
    /// </summary>
    public class EfCoreDeviceCategoryRepository : EfCoreRepository<DeviceManagementDbContext, DeviceCategory, Guid>, ICategoryRepository
    {
        public EfCoreDeviceCategoryRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider) : base(dbContextProvider) { }
        /// <summary>
        /// 根据指定的过滤方式返回设备分类列表
        /// </summary>
        /// <param name="filterText">文本过滤</param>
        /// <param name="parentId">父级分类ID</param>
        /// <param name="sorting">排序方式</param>
        /// <param name="maxResultCount">最大记录数</param>
        /// <param name="skipCount">调过的记录条数</param>
        /// <returns></returns>
        public async Task<List<DeviceCategory>> GetListAsync(
            string filterText = null,
            Guid? parentId = null,
            string sorting = null,
            int maxResultCount = int.MaxValue,
            int skipCount = 0,
            CancellationToken cancellationToken = default)
        {
            var categories = ApplyFilter(await GetQueryableAsync(), filterText, parentId);
            // A null or blank sorting falls back to CategoryConsts.GetDefaultSorting(false).
            // PageBy skips and then takes, so with the defaults (0 and int.MaxValue) every
            // matching category is returned.
            return await categories.OrderBy(string.IsNullOrWhiteSpace(sorting) ?
                CategoryConsts.GetDefaultSorting(false) : sorting)
                .PageBy(skipCount, maxResultCount).ToListAsync(cancellationToken);
        }
        /// <summary>
        /// 获取指定的记录数量
        /// </summary>
        /// <param name="filterText">文本过滤</param>
        /// <param name="parentId">父级分类ID</param>
        /// <returns>记录数量</returns>
        public async Task<long> GetCountAsync(string filterText = null, Guid? parentId = null, CancellationToken cancellationToken = default)
        {
            var dbset = await GetDbSetAsync();
            // LongCountAsync yields a long, matching the return type without an int conversion.
            return await ApplyFilter(dbset, filterText, parentId).LongCountAsync(GetCancellationToken(cancellationToken));
        }
        /// <summary>
        /// 根据指定的查询条件返回IQueryable实体
        /// </summary>
        /// <param name="query">IQueryable对象</param>
        /// <param name="filterText">文本过滤</param>
        /// <param name="parentId">父级分类ID</param>
        /// <returns>返回IQueryable实体</returns>
        protected virtual IQueryable<DeviceCategory> ApplyFilter(IQueryable<DeviceCategory> query,
            string filterText,
            Guid? parentId = null)
        {
            // Conditions combine with AND. Text is a substring match on Name or Icon, so "pump"
            // with parent P returns only children of P whose name or icon contains "pump". A null
            // parentId adds no condition, so root and child categories are both returned.
            return query.WhereIf(!string.IsNullOrWhiteSpace(filterText), e => e.Name.Contains(filterText) || e.Icon.Contains(filterText))
               .WhereIf(parentId.HasValue, e => e.ParentId == parentId);
        }
    }
}
