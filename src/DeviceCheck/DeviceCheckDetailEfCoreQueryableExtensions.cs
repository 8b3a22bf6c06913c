/*
 * Gives device check detail queries the same IncludeDetails extension as other entities, but it
 * returns the query unchanged.
 */
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.DeviceCheck
{
    public static class DeviceCheckDetailEfCoreQueryableExtensions
    {
        public static IQueryable<DeviceCheckDetail> IncludeDetails(this IQueryable<DeviceCheckDetail> queryable, bool include = true)
        {
            return queryable;
        }
    }
}
