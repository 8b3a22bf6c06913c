/*
 * Reads device accessories through the ABP Entity Framework Core repository base, which supplies
 * the standard data access, and adds one lookup that returns the accessories linked to a single
 * business record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.DeviceAccessories
{
    public class EfCoreDeviceAccessoryRepository : EfCoreRepository<DeviceManagementDbContext, DeviceAccessory, Guid>, IDeviceAccessoryRepository
    {
        public EfCoreDeviceAccessoryRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }

        public async Task<List<DeviceAccessory>> GetListByBusinessAsync(string entityTypeName, string entityId, CancellationToken cancellationToken = default)
        {
            // The entity type name and the entity id must both match. The query runs when
            // ToListAsync is awaited, and a record with no accessories yields an empty list.
            return await (await GetQueryableAsync()).Where(t => t.EntityTypeName == entityTypeName && t.EntityId == entityId).ToListAsync(GetCancellationToken(cancellationToken));
        }
    }
}
