/*
 * Declares product storage with a count and a list that share four optional filters, plus a
 * separate count and full list by product template id.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.Products
{
    /// <summary>
    /// Stores stocked products.
    /// </summary>
    public interface IProductRepository : IRepository<Product, Guid>
    {
        Task<int> GetCountAsync(
            string filter = null,
            string positionNumber = null, Guid? productTemplateId = default,
            string assetCode = null,
            CancellationToken cancellationToken = default);

        Task<int> GetCountByTemplateIdAsync(Guid productTemplateId, CancellationToken cancellationToken = default);

        Task<List<Product>> GetListAllByTemplateIdAsync(Guid productTemplateId, CancellationToken cancellationToken = default);

        /// <summary>
        /// productTemplateId is a nullable Guid defaulting to null; by default the list skips
        /// nothing, takes up to int.MaxValue rows and loads no details.
        /// </summary>
        Task<List<Product>> GetListAsync(
            string filter = null,
            string positionNumber = null, Guid? productTemplateId = default,
            string assetCode = null,
            string sorting = null,
            int maxResultCount = int.MaxValue,
            int skipCount = 0,
            bool includeDetails = false,
            CancellationToken cancellationToken = default);
    }
}
