/*
 * Makes a Device query eager-load Category and Supplier only on request; when includeDetails is
 * false, the query is returned untouched.
 */
using Microsoft.EntityFrameworkCore;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using System.Linq;
using Jalrinix.DeviceManagement.Suppliers;

namespace Jalrinix.DeviceManagement.Devices;

public static class DeviceQueryableExtensions {
    public static IQueryable<Device> IncludeDetails(this IQueryable<Device> query,bool includeDetails = false)
    {
        if (!includeDetails)
        {
            return query;
        }

        return query
            .Include(x => x.Category)
            .Include(x => x.Supplier);
    }
}
