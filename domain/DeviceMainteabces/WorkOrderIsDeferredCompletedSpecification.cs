using System;
using System.Linq.Expressions;
using Volo.Abp.Specifications;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// Matches completed work orders that were finished after their end time.
    /// </summary>
    public class WorkOrderIsDeferredCompletedSpecification : Specification<DeviceMainteabceWorkOrder>
    {
        public override Expression<Func<DeviceMainteabceWorkOrder, bool>> ToExpression()
        {
            return x => x.State == WorkOrderState.Completed && x.FinishTime.HasValue && x.FinishTime > x.EndTime;
        }
    }
}
