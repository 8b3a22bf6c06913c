/*
 * Gives device check result queries the same IncludeDetails extension as other entities, but it
 * returns the query unchanged.
 */
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.DeviceCheck
{
    public static class DeviceCheckResultEfCoreQueryableExtensions
    {
        public static IQueryable<DeviceCheckResult> IncludeDetails(this IQueryable<DeviceCheckResult> queryable, bool include = true)
        {
            return queryable;
        }
    }
}
