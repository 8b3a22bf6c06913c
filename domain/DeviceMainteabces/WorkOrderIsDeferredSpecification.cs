/*
 * Specification that selects delayed work orders, or the rest when isDeferred is false.
 */
using System;
using System.Linq.Expressions;
using Volo.Abp.Specifications;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// Matches work orders finished after their end time or still unfinished past it; with isDeferred false, the others.
    /// </summary>
    public class WorkOrderIsDeferredSpecification : Specification<DeviceMainteabceWorkOrder>
    {
        private readonly DateTime _now;
        private readonly bool? _isDeferred;

        public WorkOrderIsDeferredSpecification(DateTime now, bool? isDeferred)
        {
            _now = now;
            _isDeferred = isDeferred;
        }

        public override Expression<Func<DeviceMainteabceWorkOrder, bool>> ToExpression()
        {
            var now = _now;
            // An order is deferred if it finished after EndTime, or if it is unfinished and
            // EndTime is before now. An order finished exactly at EndTime is not deferred.
            Expression<Func<DeviceMainteabceWorkOrder, bool>> deferred =
                x => (x.FinishTime.HasValue && x.FinishTime > x.EndTime) || (!x.FinishTime.HasValue && x.EndTime < now);
            // Only false inverts the test. Null and true both return the deferred test as is. The
            // inverted lambda reuses the original parameters, so its body still binds to the same
            // x.
            return _isDeferred == false
                ? Expression.Lambda<Func<DeviceMainteabceWorkOrder, bool>>(Expression.Not(deferred.Body), deferred.Parameters)
                : deferred;
        }
    }
}
