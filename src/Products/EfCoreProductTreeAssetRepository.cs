/*
 * Reads ProductTreeAsset rows, which tie asset codes to product trees, through the EF Core
 * repository for an entity with no single typed key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.Products
{
    public class EfCoreProductTreeAssetRepository : EfCoreRepository<DeviceManagementDbContext, ProductTreeAsset>, IProductTreeAssetRepository
    {
        public EfCoreProductTreeAssetRepository(
            IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }

        public async Task<List<ProductTreeAsset>> GetListAsync(string assetCode, CancellationToken cancellationToken = default)
        {
            // Returns every row whose AssetCode equals assetCode exactly, with no paging, or an
            // empty list when none match.
            return await (await GetQueryableAsync()).Where(t => t.AssetCode == assetCode).ToListAsync(GetCancellationToken(cancellationToken));
        }
    }
}
