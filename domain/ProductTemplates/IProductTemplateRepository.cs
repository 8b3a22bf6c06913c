/*
 * Declares product template storage with a filtered count and page, and a batch lookup by a list
 * of ids.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.ProductTemplates
{
    /// <summary>
    /// Stores product templates.
    /// </summary>
    public interface IProductTemplateRepository : IRepository<ProductTemplate, Guid>
    {
        Task<int> GetCountAsync(string filter = "", CancellationToken cancellationToken = default);

        /// <summary>
        /// The page defaults to the first 100 rows, so a caller wanting more must pass
        /// maxResultCount.
        /// </summary>
        Task<List<ProductTemplate>> GetListAsync(string filter = "", int skipCount = 0,
            int maxResultCount = 100, CancellationToken cancellationToken = default);

        Task<List<ProductTemplate>> GetListAsync(List<Guid> ids,
            CancellationToken cancellationToken = default);
    }
}
