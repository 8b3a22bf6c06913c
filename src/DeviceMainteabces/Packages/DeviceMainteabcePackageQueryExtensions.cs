/*
 * Adds an opt-in IncludeDetails for DeviceMainteabcePackage queries that loads the Mainteabce with
 * its Details and the Devices.
 */
using Microsoft.EntityFrameworkCore;

using System.Linq;

namespace Jalrinix.DeviceManagement.DeviceMainteabces.Packages
{
    public static class DeviceMainteabcePackageQueryExtensions
    {
        public static IQueryable<DeviceMainteabcePackage> IncludeDetails(this IQueryable<DeviceMainteabcePackage> query, bool includeDetails = false)
        {
            // The default false returns the query untouched, so callers must ask for details
            // explicitly.
            if (!includeDetails)
            {
                return query;
            }

            return query.Include(x => x.Mainteabce)
                .ThenInclude(m => m.Details)
                .Include(x => x.Devices);
        }
    }
}
