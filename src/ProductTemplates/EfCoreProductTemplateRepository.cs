/*
 * Reads ProductTemplate entities from the device management database for listing screens and
 * lookups. The count and the paged list share one name filter, so a total from GetCountAsync
 * matches the rows GetListAsync pages through. A third query loads templates by a set of ids.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Jalrinix.DeviceManagement.ProductTemplates;
using System.Linq;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Volo.Abp;
using System.Linq.Dynamic.Core;
using System;

namespace Jalrinix.DeviceManagement.ProductTemplates
{
    public class EfCoreProductTemplateRepository : EfCoreRepository<DeviceManagementDbContext, ProductTemplate, Guid>, IProductTemplateRepository
    {
        public EfCoreProductTemplateRepository(
            IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }

        /// <summary>
        /// 获取产品模板数量
        /// </summary>
        /// <param name="filter">根据名称模糊查询</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<int> GetCountAsync(string filter = "", CancellationToken cancellationToken = default)
        {
            // WhereIf adds the ProductName substring test only for a non-empty filter, so a null
            // or "" filter counts every template.
            return await (await GetQueryableAsync()).WhereIf(!String.IsNullOrEmpty(filter), t => t.ProductName.Contains(filter)).CountAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// 获取产品模板列表
        /// </summary>
        /// <param name="filter">根据名称模糊查询</param>
        /// <param name="skipCount"></param>
        /// <param name="maxResultCount"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<List<ProductTemplate>> GetListAsync(string filter = "", int skipCount = 0,
            int maxResultCount = 100, CancellationToken cancellationToken = default)
        {
            // Rows are sorted by CreationTime ascending before PageBy, so each page has a fixed
            // order. For example, skipCount 100 with maxResultCount 100 returns the 101st to 200th
            // oldest matching templates.
            return await (await GetQueryableAsync()).WhereIf(!String.IsNullOrEmpty(filter), t => t.ProductName.Contains(filter)).OrderBy(x => x.CreationTime).PageBy(skipCount, maxResultCount)
                .ToListAsync(GetCancellationToken(cancellationToken));
        }


        /// <summary>
        /// 根据ids集合获取对应记录
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<List<ProductTemplate>> GetListAsync(List<Guid> ids,
            CancellationToken cancellationToken = default)
        {
            // ids.Contains becomes an IN list in the query, so an empty list yields an empty
            // result. No ordering is applied, so the rows need not follow the order of ids.
            return await (await GetQueryableAsync()).Where(t => ids.Contains(t.Id))
                .ToListAsync(GetCancellationToken(cancellationToken));
        }
    }
}
