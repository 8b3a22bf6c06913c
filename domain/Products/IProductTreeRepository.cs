/*
 * Declares product tree node storage with lookups by device code and by template node id, child
 * and subtree queries from a parent id or a node id, a filtered count and list, and a batch fetch
 * by ids.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.Products
{
    /// <summary>
    /// Stores product tree nodes.
    /// </summary>
    public interface IProductTreeRepository : IRepository<ProductTree, Guid>
    {
        Task<ProductTree> FindByDeviceAsync(string deviceCode, CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes a ProductTreeTemplate id, the same kind of id that
        /// ProductTemplate.ProductTreeTemplateId holds.
        /// </summary>
        Task<ProductTree> FindByTemplateIdAsync(Guid productTreeTemplateId,
            CancellationToken cancellationToken = default);

        Task<List<ProductTree>> GetChildrenAsync(Guid parentId, bool recursive = false,
            CancellationToken cancellationToken = default);

        Task<int> GetCountAsync(string filter = null, string positionNumber = null,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// The filter and positionNumber match those of GetCountAsync, so the same pair gives a
        /// page and its total; by default every match comes back without details.
        /// </summary>
        Task<List<ProductTree>> GetListAsync(string filter = null, string positionNumber = null,
            string sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0,
            bool includeDetails = false, CancellationToken cancellationToken = default);

        Task<List<ProductTree>> GetListByIdsAsync(List<Guid> ids, CancellationToken cancellationToken = default);

        Task<List<ProductTree>> GetListByParentIdAsync(Guid parentId,
            CancellationToken cancellationToken = default);

        Task<List<ProductTree>> GetWithChildrenAsync(Guid id, bool recursive = false,
            CancellationToken cancellationToken = default);
    }
}
