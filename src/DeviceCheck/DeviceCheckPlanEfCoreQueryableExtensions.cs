/*
 * Adds an IncludeDetails extension that eagerly loads a check plan's detail and result
 * collections, so a plan and its children come back in one query when include is true.
 */
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.DeviceCheck
{
    public static class DeviceCheckPlanEfCoreQueryableExtensions
    {
        public static IQueryable<DeviceCheckPlan> IncludeDetails(this IQueryable<DeviceCheckPlan> queryable, bool include = true)
        {
            if (!include)
            {
                return queryable;
            }

            return queryable
                .Include(x => x.DeviceCheckDetails)
                .Include(x => x.DeviceCheckResults);
        }
    }
}
