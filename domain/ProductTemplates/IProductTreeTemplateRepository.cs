/*
 * Declares storage for product tree template nodes, which form a tree through ParentId, with
 * lookups by id, child and subtree queries, a filtered count and page, and a step from a node to
 * its product template.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.ProductTemplates
{
    /// <summary>
    /// Stores product tree template nodes.
    /// </summary>
    public interface IProductTreeTemplateRepository : IRepository<ProductTreeTemplate, Guid>
    {
        Task<ProductTreeTemplate> FindAsync(Guid id, CancellationToken cancellationToken = default);

        Task<ProductTemplate> FindProductTemplateAsync(Guid productTreeTemplateId,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Both GetChildrenAsync and GetWithChildrenAsync default recursive to false; the first
        /// starts from a parent id, the second from the node's own id.
        /// </summary>
        Task<List<ProductTreeTemplate>> GetChildrenAsync(Guid parentId, bool recursive = false,
            CancellationToken cancellationToken = default);

        Task<int> GetCountAsync(string filter = "",
            CancellationToken cancellationToken = default);

        Task<List<ProductTreeTemplate>> GetListAsync(string filter = "", int skipCount = 0,
            int maxResultCount = 100, CancellationToken cancellationToken = default);

        Task<List<ProductTreeTemplate>> GetListByParentIdAsync(Guid parentId,
            CancellationToken cancellationToken = default);

        Task<List<ProductTreeTemplate>> GetWithChildrenAsync(Guid id, bool recursive = false,
            CancellationToken cancellationToken = default);
    }
}
