/*
 * Queries Profession entities through EF Core so callers can page through them by name.
 * GetListAsync returns one page of matches and GetCountAsync counts the matches under the same
 * filter, so a caller can pair them to show a page with its overall total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.DependencyInjection;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories;
using System.Threading.Tasks;

namespace Jalrinix.DeviceManagement.Professions
{
    public class EfCoreProfessionRepository : EfCoreRepository<DeviceManagementDbContext, Profession, Guid>, IProfessionRepository
    {
        public EfCoreProfessionRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }
        /// <summary>
        /// 根据条件，返回记录集合
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="skipCount"></param>
        /// <param name="maxResultCount"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<List<Profession>> GetListAsync(string filter = "", int skipCount = 0, int maxResultCount = 1000, CancellationToken cancellationToken = default)
        {
            // When filter is null or empty, WhereIf adds no condition and every profession is
            // paged. Otherwise a row matches when its Name occurs inside filter, e.g. filter
            // "welder,fitter" matches Name "fitter" but not Name "pipe fitter". PageBy then skips
            // skipCount rows and takes at most maxResultCount.
            return await (await GetQueryableAsync())
                .WhereIf(!filter.IsNullOrEmpty(), t => filter.Contains(t.Name)).PageBy(skipCount, maxResultCount).ToListAsync(GetCancellationToken(cancellationToken));
        }
        /// <summary>
        /// 根据条件，返回记录总数
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="skipCount"></param>
        /// <param name="maxResultCount"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<int> GetCountAsync(string filter = "", int skipCount = 0, int maxResultCount = 1000, CancellationToken cancellationToken = default)
        {
            // Applies the same filter rule as GetListAsync and counts all matching rows rather
            // than one page.
            return await (await GetQueryableAsync())
                .WhereIf(!filter.IsNullOrEmpty(), t => filter.Contains(t.Name)).CountAsync(GetCancellationToken(cancellationToken));
        }
    }
}
