/*
 * Specification for work orders with no FinishTime whose EndTime is already past.
 */
using System;
using System.Linq.Expressions;
using Volo.Abp.Specifications;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// Matches unfinished work orders whose end time has passed.
    /// </summary>
    public class WorkOrderIsDeferredPendingSpecification : Specification<DeviceMainteabceWorkOrder>
    {
        private readonly DateTime _now;

        /// <summary>
        /// The current time is fixed when the object is built, so the expression compares against
        /// that moment and not the query's run time.
        /// </summary>
        public WorkOrderIsDeferredPendingSpecification(DateTime now)
        {
            _now = now;
        }

        public override Expression<Func<DeviceMainteabceWorkOrder, bool>> ToExpression()
        {
            var now = _now;
            // This tests FinishTime rather than State. For example, with EndTime 10:00, now 11:00
            // and no FinishTime, the order matches whatever its State is.
            return x => !x.FinishTime.HasValue && x.EndTime < now;
        }
    }
}
