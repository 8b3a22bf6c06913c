/*
 * Extension methods that add eager loading to Product and ProductTree queries only when
 * includeDetails is true; otherwise the query is returned as it is.
 */
using Microsoft.EntityFrameworkCore;
using System.Linq;
using Jalrinix.DeviceManagement.ProductTemplates;

namespace Jalrinix.DeviceManagement.Products;

public static class ProductTreeQueryableExtensions {
    public static IQueryable<Product> IncludeDetails(this IQueryable<Product> query, bool includeDetails = false)
    {
        if (!includeDetails)
        {
            return query;
        }

        return query
            .Include(x => x.Category)
            .Include(x => x.ProductTemplate);
    }

    /// <summary>
    /// ProductTree details are Category, OptionalDeviceVersions and ProductTreeAssets, whereas
    /// Product details are Category and ProductTemplate.
    /// </summary>
    public static IQueryable<ProductTree> IncludeDetails(this IQueryable<ProductTree> query, bool includeDetails = false)
    {
        if (!includeDetails)
        {
            return query;
        }

        return query
            .Include(x => x.Category)
            .Include(t=>t.OptionalDeviceVersions)
            .Include(t=>t.ProductTreeAssets);
    }
}
