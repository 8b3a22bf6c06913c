/*
 * Reads ProductTree nodes, which form a hierarchy through a nullable ParentId and carry a
 * category, assets and optional device versions. Methods differ in what they eager-load: some use
 * the IncludeDetails extension, some use explicit Include calls, and some load nothing.
 * GetWithChildrenAsync combines the base GetAsync for the requested node with GetChildrenAsync for
 * its descendants.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.Products;

public class EfCoreProductTreeRepository : EfCoreRepository<DeviceManagementDbContext, ProductTree, Guid>, IProductTreeRepository
{
    public EfCoreProductTreeRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider) : base(dbContextProvider)
    {
    }

    /// <summary>
    /// Overrides the base lookup so that details load by default: Category, OptionalDeviceVersions
    /// and ProductTreeAssets.
    /// </summary>
    public override async Task<ProductTree> FindAsync(Guid id, bool includeDetails = true, CancellationToken cancellationToken = default)
    {
        return await (await GetQueryableAsync()).Where(t => t.Id == id).IncludeDetails(includeDetails)
            .FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// Matches the tree whose ProductTreeAssets contain an AssetCode equal to deviceCode. If
    /// several trees hold that code, the database decides which one is returned.
    /// </summary>
    public async Task<ProductTree> FindByDeviceAsync(string deviceCode, CancellationToken cancellationToken = default)
    {
        return await(await GetQueryableAsync()).FirstOrDefaultAsync(x=>x.ProductTreeAssets.Select(a=>a.AssetCode).Contains(deviceCode));
    }

    public async Task<ProductTree> FindByTemplateIdAsync(Guid productTreeTemplateId,
        CancellationToken cancellationToken = default)
    {
        return await (await GetQueryableAsync()).Where(t => t.ProductTreeTemplateId == productTreeTemplateId)
            .FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
    }

    public async Task<List<ProductTree>> GetChildrenAsync(Guid parentId, bool recursive = false,
        CancellationToken cancellationToken = default)
    {
        List<ProductTree> result = new();

        // A root's null ParentId never matches. Only direct children are read, with no
        // navigations.
        var children = await(await GetQueryableAsync()).Where(x => x.ParentId.HasValue && x.ParentId.Value == parentId)
            .ToListAsync(GetCancellationToken(cancellationToken));

        result.AddRange(children);

        if (!recursive) return children;
        if (children.Any())
            foreach (var item in children)
            {
                // Each child costs one more query. Direct children come first, followed by each
                // child's subtree: a parent P with children A and B, and A1 under A, yields A, B,
                // A1. ParentId links must not form a cycle, because recursion stops only at
                // childless nodes.
                var subItems = await GetChildrenAsync(item.Id, recursive, cancellationToken);
                result.AddRange(subItems);
            }

        return result;
    }

    /// <summary>
    /// Applies the same filter and position tests as GetListAsync, so the count covers every page
    /// of that list. A blank positionNumber skips the position test.
    /// </summary>
    public async Task<int> GetCountAsync(string filter = null, string positionNumber = null,
        CancellationToken cancellationToken = default)
    {
        return await (await GetQueryableAsync()).WhereIf(!filter.IsNullOrWhiteSpace(),
                new FilterProductTreeSpecification(filter))
            .WhereIf(!string.IsNullOrEmpty(positionNumber),
                x => !string.IsNullOrEmpty(x.PositionNumber) && x.PositionNumber == positionNumber)
            .CountAsync(GetCancellationToken(cancellationToken));
    }

    public async Task<List<ProductTree>> GetListAsync(string filter = null, string positionNumber = null,
        string sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0,
        bool includeDetails = false, CancellationToken cancellationToken = default)
    {
        return await (await GetQueryableAsync())
            .WhereIf(!filter.IsNullOrWhiteSpace(), new FilterProductTreeSpecification(filter))
            .WhereIf(!string.IsNullOrEmpty(positionNumber),
                x => !string.IsNullOrEmpty(x.PositionNumber) && x.PositionNumber == positionNumber)
            .OrderBy(string.IsNullOrWhiteSpace(sorting) ? nameof(ProductTree.Code) : sorting).PageBy(skipCount, maxResultCount).IncludeDetails(includeDetails)
            .ToListAsync(GetCancellationToken(cancellationToken));
    }

    public async Task<List<ProductTree>> GetListByIdsAsync(List<Guid> ids, CancellationToken cancellationToken = default)
    {
        // ids.Contains becomes an SQL IN list. Ids with no row are simply absent, and the result
        // order does not follow the order of ids.
        return await (await GetQueryableAsync()).Where(t => ids.Contains(t.Id))
            .ToListAsync(GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// Unlike GetChildrenAsync, loads device versions and assets for the direct children, but not
    /// Category.
    /// </summary>
    public async Task<List<ProductTree>> GetListByParentIdAsync(Guid parentId,
        CancellationToken cancellationToken = default)
    {
        return await (await GetQueryableAsync())
            .Where(t => t.ParentId == parentId)
            .Include(t => t.OptionalDeviceVersions)
            .Include(t => t.ProductTreeAssets)
            .ToListAsync(GetCancellationToken(cancellationToken));
    }

    public async Task<List<ProductTree>> GetWithChildrenAsync(Guid id, bool recursive = false,
        CancellationToken cancellationToken = default)
    {
        // GetAsync throws EntityNotFoundException for a missing id, and through the overridden
        // FindAsync it loads the node's details. Descendants come back without details.
        var tree = await GetAsync(id);

        var children = await GetChildrenAsync(id, recursive, cancellationToken);

        // AddFirst puts the requested node at index 0, ahead of its descendants.
        children.AddFirst(tree);

        return children;
    }
}
