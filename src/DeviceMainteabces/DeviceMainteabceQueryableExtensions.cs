/*
 * Extends device maintenance queries with an optional eager load of Details, Sops and Articles, so
 * a caller can fetch an entity and its child collections in one query.
 */
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using System.Linq;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using System.Linq.Dynamic.Core;
using Microsoft.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    public static class DeviceMainteabceQueryableExtensions
    {
        public static IQueryable<DeviceMainteabce> IncludeDetails(this IQueryable<DeviceMainteabce> query, bool includeDetails = true)
        {
            // Passing false returns the query unchanged, with no collections loaded.
            if (!includeDetails)
            {
                return query;
            }

            return query
                .Include(t => t.Details)
                .Include(t => t.Sops)
                .Include(x => x.Articles);
        }
    }
}
