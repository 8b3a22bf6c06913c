/*
 * Lists and counts ProductLevel entities with an optional filter on Name. Both methods apply the
 * same predicate, so a count matches the set the list pages through.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using System.Linq;
using Volo.Abp;
using System;

namespace Jalrinix.DeviceManagement.Products
{
    public class EfCoreProductLevelRepository : EfCoreRepository<DeviceManagementDbContext, ProductLevel, Guid>, IProductLevelRepository
    {
        public EfCoreProductLevelRepository(
            IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="skipCount"></param>
        /// <param name="maxResultCount"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<List<ProductLevel>> GetListAsync(string filter = "", int skipCount = 0, int maxResultCount = 1000, CancellationToken cancellationToken = default)
        {
            // The test runs the other way from a usual search: a level matches when its Name
            // occurs inside filter. So filter "A1-Gold" matches a level named "Gold" but not one
            // named "Gold Plus". No ordering comes before PageBy, so which rows fall on a page is
            // left to the database.
            return await (await GetQueryableAsync())
                .WhereIf(!string.IsNullOrEmpty(filter), t => filter.Contains(t.Name)).PageBy(skipCount, maxResultCount)
                .ToListAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// 获取数量
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="skipCount"></param>
        /// <param name="maxResultCount"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<int> GetCountAsync(string filter = "", int skipCount = 0, int maxResultCount = 1000, CancellationToken cancellationToken = default)
        {
            // Counts all levels that pass the same Name-within-filter test as GetListAsync; a null
            // or empty filter counts them all.
            return await (await GetQueryableAsync())
                .WhereIf(!string.IsNullOrEmpty(filter), t => filter.Contains(t.Name)).CountAsync(GetCancellationToken(cancellationToken));
        }
    }
}
