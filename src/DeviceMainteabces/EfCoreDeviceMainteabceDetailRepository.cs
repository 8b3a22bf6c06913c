/*
 * Reads the detail rows that belong to one maintenance record through EF Core. The count and the
 * paged list apply the same owner and device-name filter, so a count can be paired with any page
 * of the list.
 */
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{ 
    public class EfCoreDeviceMainteabceDetailRepository : EfCoreRepository<DeviceManagementDbContext, DeviceMainteabceDetail, Guid>, 
        IDeviceMainteabceDetailRepository
    {
        public EfCoreDeviceMainteabceDetailRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }

        public async Task<int> GetCountAsync(Guid deviceMainteabceId, string filter = "", CancellationToken cancellationToken = new CancellationToken())
        {
            // The device-name filter is added only when filter is non-empty. Contains becomes a
            // substring match in SQL, so filter "A1" keeps any DeviceName containing "A1".
            return await (await GetQueryableAsync()).Where(t=>t.DeviceMainteabceId==deviceMainteabceId)
                .WhereIf(!filter.IsNullOrEmpty(), t => t.DeviceName.Contains(filter))
                .CountAsync(GetCancellationToken(cancellationToken));
        }

        public async Task<List<DeviceMainteabceDetail>> GetListAsync(Guid deviceMainteabceId, string filter = "", int skipCount = 0,
            int maxResultCount = 1000, CancellationToken cancellationToken = new CancellationToken())
        {
            // Rows are sorted by Sort, highest first, before paging, which keeps pages stable. For
            // example, skipCount 20 and maxResultCount 10 return the 21st to 30th rows in that
            // order.
            return await (await GetQueryableAsync()).Where(t=>t.DeviceMainteabceId==deviceMainteabceId)
                .WhereIf(!filter.IsNullOrEmpty(), t => t.DeviceName.Contains(filter))
                .OrderByDescending(t=>t.Sort)
                .PageBy(skipCount, maxResultCount).ToListAsync(GetCancellationToken(cancellationToken));
        }
    }
}
