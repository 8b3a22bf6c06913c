using System;
using System.Linq.Expressions;
using Volo.Abp.Specifications;

namespace Jalrinix.DeviceManagement.FailureModes
{
    /// <summary>
    /// Matches failure reasons whose code or name contains the text.
    /// </summary>
    public class FailureReasonFilterSpecification : Specification<FailureReason>
    {
        public string Filter { get; }

        public FailureReasonFilterSpecification(string filter)
        {
            Filter = filter;
        }

        public override Expression<Func<FailureReason, bool>> ToExpression()
        {
            var filter = Filter;
            return x => x.Code.Contains(filter) || x.Name.Contains(filter);
        }
    }
}
