/*
 * Specification for work orders whose State is Completed.
 * WorkOrderIsDeferredCompletedSpecification narrows this same test.
 */
using System;
using System.Linq.Expressions;
using Volo.Abp.Specifications;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// Matches work orders that are completed.
    /// </summary>
    public class WorkOrderIsCompletedSpecification : Specification<DeviceMainteabceWorkOrder>
    {
        public override Expression<Func<DeviceMainteabceWorkOrder, bool>> ToExpression()
        {
            return x => x.State == WorkOrderState.Completed;
        }
    }
}
