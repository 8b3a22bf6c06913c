/*
 * Queries Product stock records by template, a free-text specification, position number and asset
 * code. SetFilter builds the first three conditions. An asset code is resolved by finding the
 * product trees that hold the asset, climbing each to its top-level tree with SearchTopTree, and
 * keeping products whose TreeId is one of those roots. GetCountAsync and GetListAsync run this
 * same sequence, so a count matches the list before paging. Two further queries return the count
 * or the full list of products tied to one template.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Jalrinix.DeviceManagement.ProductTemplates;
using Microsoft.EntityFrameworkCore;
using Volo.Abp;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using System.Linq.Dynamic.Core;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Specifications;
using System;

namespace Jalrinix.DeviceManagement.Products
{
    public class EfCoreProductRepository : EfCoreRepository<DeviceManagementDbContext, Product, Guid>, IProductRepository
    {
        public EfCoreProductRepository(
            IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }

        /// <summary>
        /// 获取产品库存数量
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="positionNumber"></param>
        /// <param name="productTemplateId"></param>
        /// <param name="assetCode"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<int> GetCountAsync(
            string filter = null,
            string positionNumber = null,Guid? productTemplateId = default,
            string assetCode = null,
            CancellationToken cancellationToken = default)
        {
            // Starts from the query with the template, text and position conditions already
            // applied.
            var query = await SetFilter(filter, positionNumber, productTemplateId);
            if (!string.IsNullOrEmpty(assetCode))
            {
                var dbContext = await GetDbContextAsync();
                // Asset codes are matched exactly. This collects the ids of every product tree
                // that holds the asset.
                var treeIds = await dbContext.ProductTreeAssets.Where(x => x.AssetCode == assetCode)
                    .Select(x => x.ProductTreeId).ToListAsync();
                var topTrees = new List<ProductTree>();
                // An unknown asset code leaves treeIds and topTrees empty, so the final condition
                // matches nothing and the count is 0.
                var findTrees = await dbContext.ProductTrees.Where(x => treeIds.Contains(x.Id)).ToListAsync();
                foreach (var productTree in findTrees)
                {
                    // Trees are climbed one after another, each adding to the same topTrees list.
                    await SearchTopTree(topTrees, productTree);
                }

                var topTreeIds = topTrees.Select(t => t.Id).ToList();
                // Once an asset code is given, products without a TreeId never match.
                query = query.Where(x => x.TreeId.HasValue && topTreeIds.Contains(x.TreeId.Value));
            }


            return await query.CountAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// 获取产品模板依赖的库存数量
        /// </summary>
        /// <param name="productTemplateId"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<int> GetCountByTemplateIdAsync(Guid productTemplateId, CancellationToken cancellationToken = default)
        {
            // Counts products that point at the template. Products with no template are excluded
            // by the HasValue test.
            return await (await GetQueryableAsync()).Where(x => x.ProductTemplateId.HasValue && x.ProductTemplateId.Value == productTemplateId).CountAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// 获取产品模板依赖的库存清单
        /// </summary>
        /// <param name="productTemplateId"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<List<Product>> GetListAllByTemplateIdAsync(Guid productTemplateId, CancellationToken cancellationToken = default)
        {
            // Returns every matching product in one query, without paging or ordering.
            return await (await GetQueryableAsync()).Where(x => x.ProductTemplateId.HasValue && x.ProductTemplateId.Value == productTemplateId).ToListAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// 获取产品库存列表（分页）
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="positionNumber"></param>
        /// <param name="productTemplateId"></param>
        /// <param name="assetCode"></param>
        /// <param name="sorting"></param>
        /// <param name="maxResultCount"></param>
        /// <param name="skipCount"></param>
        /// <param name="includeDetails"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<List<Product>> GetListAsync(
            string filter = null,
            string positionNumber = null, Guid? productTemplateId = default,
            string assetCode = null,
            string sorting = null,
            int maxResultCount = int.MaxValue,
            int skipCount = 0,
            bool includeDetails = false,
            CancellationToken cancellationToken = default)
        {
            // Builds the same filtered query as GetCountAsync, including the asset code step, so
            // the two stay consistent.
            var query = await SetFilter(filter, positionNumber, productTemplateId);
            if (!string.IsNullOrEmpty(assetCode))
            {
                var dbContext = await GetDbContextAsync();
                var treeIds = await dbContext.ProductTreeAssets.Where(x => x.AssetCode == assetCode)
                    .Select(x => x.ProductTreeId).ToListAsync();
                var topTrees = new List<ProductTree>();
                var findTrees = await dbContext.ProductTrees.Where(x => treeIds.Contains(x.Id)).ToListAsync();
                foreach (var productTree in findTrees)
                {
                    await SearchTopTree(topTrees, productTree);
                }

                var topTreeIds = topTrees.Select(t => t.Id).ToList();
                query = query.Where(x => x.TreeId.HasValue && topTreeIds.Contains(x.TreeId.Value));
            }


            // OrderBy here takes a Dynamic LINQ string such as "PositionNumber desc". With no
            // sorting it orders by ProductTemplateId, so pages stay in a defined order. The
            // default maxResultCount of int.MaxValue returns all matches unless the caller limits
            // it.
            return await query
                .OrderBy(string.IsNullOrWhiteSpace(sorting) ? nameof(Product.ProductTemplateId) : sorting)
                .PageBy(skipCount, maxResultCount)
                .IncludeDetails(includeDetails)
                .ToListAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// 查找产品树顶级节点
        /// </summary>
        /// <param name="topTrees"></param>
        /// <param name="tree"></param>
        private async Task SearchTopTree(List<ProductTree> topTrees, ProductTree tree)
        {
            var dbContext = await GetDbContextAsync();
            // A null tree arrives when a ParentId points at a missing row, and that branch then
            // adds nothing.
            if (tree == null)
            {
                return;
            }

            if (!tree.ParentId.HasValue)
            {
                // The Id check keeps each root in topTrees only once, even when several asset
                // trees lead to it.
                if (!topTrees.Any(x => x.Id == tree.Id))
                {
                    topTrees.Add(tree);
                }
            }
            else
            {
                // Costs one query per level: a tree two levels below its root takes two lookups
                // before the root is added.
                var parent = await dbContext.ProductTrees.FirstOrDefaultAsync(x => x.Id == tree.ParentId);
                await SearchTopTree(topTrees, parent);
            }
        }


        /// <summary>
        /// All given conditions are combined with AND, and each is skipped when its argument is
        /// absent. A filter of only whitespace is ignored. A positionNumber is applied as an exact
        /// match whenever it is non-empty, so "  " matches only that exact value.
        /// </summary>
        private async Task<IQueryable<Product>> SetFilter(string filter = null, string positionNumber = null, Guid? productTemplateId = default)
        {
            return (await GetQueryableAsync())
                .WhereIf(productTemplateId.HasValue,
                    x => x.ProductTemplateId.HasValue && x.ProductTemplateId == productTemplateId.Value)
                .WhereIf(!string.IsNullOrWhiteSpace(filter), new FilterProductSpecification(filter).ToExpression())
                .WhereIf(!string.IsNullOrEmpty(positionNumber),
                    x => !string.IsNullOrEmpty(x.PositionNumber) && x.PositionNumber == positionNumber);
        }
    }
}
