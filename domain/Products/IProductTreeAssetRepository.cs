using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.Products
{
    /// <summary>
    /// Stores the asset codes attached to product tree nodes.
    /// </summary>
    public interface IProductTreeAssetRepository : IRepository<ProductTreeAsset>
    {
        Task<List<ProductTreeAsset>> GetListAsync(string assetCode, CancellationToken cancellationToken = default);
    }
}
