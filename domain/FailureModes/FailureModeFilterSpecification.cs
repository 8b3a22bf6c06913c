/*
 * Builds a query filter that keeps the failure modes whose code or name contains the given text.
 */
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
        private readonly string _filter;

        public FailureModeFilterSpecification(string filter)
        {
            _filter = filter;
        }

        public override Expression<Func<FailureMode, bool>> ToExpression()
        {
            var filter = _filter;
            // A match in either field is enough. For example, the text "PU" keeps a mode with code
            // "PUMP-01" even if its name lacks it.
            return x => x.Code.Contains(filter) || x.Name.Contains(filter);
        }
    }
}
