using System;
using System.Linq;
using System.Linq.Expressions;
using Volo.Abp.Specifications;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// Matches work orders that have an audit record by the given auditor.
    /// </summary>
    public class WorkOrderIsAuditedSpecification : Specification<DeviceMainteabceWorkOrder>
    {
        private readonly Guid? _auditor;

        public WorkOrderIsAuditedSpecification(Guid? auditor)
        {
            _auditor = auditor;
        }

        public override Expression<Func<DeviceMainteabceWorkOrder, bool>> ToExpression()
        {
            var auditor = _auditor;
            return x => x.AuditRecords.Any(a => a.AuditorId == auditor);
        }
    }
}
