using System;
using System.Linq.Expressions;
using Volo.Abp.Specifications;

namespace Jalrinix.DeviceManagement.FailureModes
{
    /// <summary>
    /// Matches failure modes whose code or name contains the text.
    /// </summary>
    public class FailureModeFilterSpecification : Specification<FailureMode>
    {
        public string Filter { get; }

        public FailureModeFilterSpecification(string filter)
        {
            Filter = filter;
        }

        public override Expression<Func<FailureMode, bool>> ToExpression()
        {
            var filter = Filter;
            return x => x.Code.Contains(filter) || x.Name.Contains(filter);
        }
    }
}
