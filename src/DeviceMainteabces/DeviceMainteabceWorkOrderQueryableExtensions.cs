/*
 * Lets a work-order query load its related data in the same query. With the flag false the query
 * comes back unchanged; otherwise EF Core includes are added for five navigations.
 */
using System.Linq;
using System.Linq.Dynamic.Core;
using Jalrinix.DeviceManagement.Audits;
using Jalrinix.DeviceManagement.DeviceMainteabces;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    public static class DeviceMainteabceWorkOrderQueryableExtensions
    {
        public static IQueryable<DeviceMainteabceWorkOrder> IncludeDetails(this IQueryable<DeviceMainteabceWorkOrder> query, bool includeDetails = false)
        {
            if (!includeDetails)
            {
                return query;
            }

            // Each Include only adds a navigation to the query. Nothing runs until the caller
            // enumerates the query, so the related rows load together with the work orders.
            return query.Include(x => x.Mainteabce)
                .Include(x => x.DeviceMainteabceWorkOrderTeamworkers)
                .Include(x => x.Articles)
                .Include(x => x.AuditRecords)
                .Include(x => x.Devices);
        }
    }
}
