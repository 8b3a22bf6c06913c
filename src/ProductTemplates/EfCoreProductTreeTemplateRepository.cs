/*
 * Queries ProductTreeTemplate nodes, which form a tree through ParentId, and links each tree to
 * its ProductTemplate. Lookups by id and by parent load the OptionalDeviceVersions collection,
 * while the child walk in GetChildrenAsync does not. FindProductTemplateAsync climbs from any node
 * to its root, one query per level, and then finds the template whose ProductTreeTemplateId names
 * that root. GetWithChildrenAsync puts a node in front of its descendants from GetChildrenAsync.
 * The count and the paged list share a NodeName substring filter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Jalrinix.DeviceManagement.ProductTemplates;
using System;

namespace Jalrinix.DeviceManagement.ProductTemplates
{
    public class EfCoreProductTreeTemplateRepository : EfCoreRepository<DeviceManagementDbContext, ProductTreeTemplate, Guid>, IProductTreeTemplateRepository
    {
        public EfCoreProductTreeTemplateRepository(
            IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }

        /// <summary>
        /// 根据ID查找
        /// </summary>
        /// <param name="id"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<ProductTreeTemplate> FindAsync(Guid id, CancellationToken cancellationToken = default)
        {
            // Include loads OptionalDeviceVersions together with the node. An unknown id gives
            // null rather than an exception.
            return await (await GetQueryableAsync()).Where(t => t.Id == id).Include(t => t.OptionalDeviceVersions)
                .FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// 通过ProductTreeTemplateId获取ProductTemplate
        /// </summary>
        /// <param name="productTreeTemplateId"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<ProductTemplate> FindProductTemplateAsync(Guid productTreeTemplateId,
            CancellationToken cancellationToken = default)
        {
            // Loads the starting node, and an unknown id returns null before any climbing starts.
            var productTreeTemplate = await (await GetQueryableAsync())
                .FirstOrDefaultAsync(x => x.Id == productTreeTemplateId);
            if (productTreeTemplate == null)
            {
                return null;
            }

            return await FindProductByTreeAsync(productTreeTemplate);
        }

        /// <summary>
        /// 查找实例对应产品循环递归（fac）
        /// </summary>
        /// <param name="productTreeTemplate"></param>
        /// <returns></returns>
        private async Task<ProductTemplate> FindProductByTreeAsync(ProductTreeTemplate productTreeTemplate)
        {
            // Also ends the climb with null when a ParentId points at a node that is not found.
            if (productTreeTemplate == null)
            {
                return null;
            }

            // Only a node without ParentId counts as the root, and only the root is matched
            // against ProductTemplate.ProductTreeTemplateId.
            if (!productTreeTemplate.ParentId.HasValue)
            {
                var dbContext = await GetDbContextAsync();
                return await dbContext.ProductTemplates.FirstOrDefaultAsync(x => x.ProductTreeTemplateId == productTreeTemplate.Id);
            }

            // Each level costs one query. From node C under B under root A, the walk loads B, then
            // A, then the template tied to A.
            var parent = await (await GetQueryableAsync()).FirstOrDefaultAsync(x => x.Id == productTreeTemplate.ParentId.Value);
            return await FindProductByTreeAsync(parent);
        }

        /// <summary>
        /// 根据父ID获取子列表
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="recursive">递归</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<List<ProductTreeTemplate>> GetChildrenAsync(Guid parentId, bool recursive = false,
            CancellationToken cancellationToken = default)
        {
            var result = new List<ProductTreeTemplate>();
            // Returns direct children only. A null ParentId never matches, so a root is never
            // returned as anyone's child.
            var children = await (await GetQueryableAsync()).Where(x => x.ParentId.HasValue && x.ParentId.Value == parentId)
                .ToListAsync(GetCancellationToken(cancellationToken));
            result.AddRange(children);
            // Without recursion the direct children are returned as they are; they hold the same
            // rows as result.
            if (!recursive)
            {
                return children;
            }

            // A leaf has no children, which ends the recursion on that branch.
            if (children.Any())
            {
                // Collects depth-first. Direct children come first, then each child's descendants
                // in turn. So a parent P with children A and B, where A has A1 and B has B1, gives
                // A, B, A1, B1.
                foreach (var productTreeTemplate in children)
                {
                    var childs = await GetChildrenAsync(productTreeTemplate.Id, recursive, cancellationToken);
                    result.AddRange(childs);
                }
            }

            return result;
        }


        /// <summary>
        /// 通过名称获取该产品模板配置的数量
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<int> GetCountAsync(string filter = "",
            CancellationToken cancellationToken = default)
        {
            // Uses the same NodeName substring test as the paged list, and counts every node when
            // filter is null or empty.
            return await (await GetQueryableAsync()).WhereIf(!String.IsNullOrEmpty(filter), t => t.NodeName.Contains(filter)).CountAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// 分页获取产品模板配置
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="skipCount"></param>
        /// <param name="maxResultCount"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<List<ProductTreeTemplate>> GetListAsync(string filter = "", int skipCount = 0,
            int maxResultCount = 100, CancellationToken cancellationToken = default)
        {
            // Sorted by SortNum in descending order, then paged.
            return await (await GetQueryableAsync()).WhereIf(!String.IsNullOrEmpty(filter), t => t.NodeName.Contains(filter)).OrderByDescending(t=>t.SortNum).PageBy(skipCount, maxResultCount)
                .ToListAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// 根据父ID获取子列表
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<List<ProductTreeTemplate>> GetListByParentIdAsync(Guid parentId,
            CancellationToken cancellationToken = default)
        {
            // Compares the nullable ParentId with parentId, so only direct children match. Unlike
            // GetChildrenAsync, it also loads OptionalDeviceVersions.
            return await (await GetQueryableAsync()).Where(t => t.ParentId == parentId).Include(t => t.OptionalDeviceVersions)
                .ToListAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// 根据父ID获取子列表并包含父节点
        /// </summary>
        /// <param name="id"></param>
        /// <param name="cancellationToken"></param>
        /// <param name="recursive"></param>
        public async Task<List<ProductTreeTemplate>> GetWithChildrenAsync(Guid id, bool recursive = false,
            CancellationToken cancellationToken = default)
        {
            // The base GetAsync throws EntityNotFoundException for an unknown id, so a missing
            // node fails here before any children are read.
            var treeTemplate = await GetAsync(id);
            var children = await GetChildrenAsync(id, recursive, cancellationToken);
            // AddFirst puts the node at index 0. For P with children A and B, where A has A1 and B
            // has B1, the recursive result is P, A, B, A1, B1.
            children.AddFirst(treeTemplate);
            return children;
        }
    }
}
