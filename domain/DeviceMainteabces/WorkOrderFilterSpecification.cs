/*
 * Specification that keeps work orders whose WorkOrderName contains the given text.
 */
using System;
using System.Linq.Expressions;
using Volo.Abp.Specifications;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// Matches work orders whose name contains the filter text.
    /// </summary>
    public class WorkOrderFilterSpecification : Specification<DeviceMainteabceWorkOrder>
    {
        private readonly string _filter;

        public WorkOrderFilterSpecification(string filter)
        {
            _filter = filter;
        }

        public override Expression<Func<DeviceMainteabceWorkOrder, bool>> ToExpression()
        {
            // The lambda captures this local, so the expression tree closes over a plain value
            // rather than over the specification instance.
            var filter = _filter;
            return x => x.WorkOrderName.Contains(filter);
        }
    }
}
