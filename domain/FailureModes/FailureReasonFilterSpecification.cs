/*
 * Builds a filter expression that keeps failure reasons whose Code or Name contains the given
 * text.
 */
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
        private readonly string _filter;

        public FailureReasonFilterSpecification(string filter)
        {
            _filter = filter;
        }

        public override Expression<Func<FailureReason, bool>> ToExpression()
        {
            // Copying the field into a local lets the expression capture just the string rather
            // than the whole specification object.
            var filter = _filter;
            return x => x.Code.Contains(filter) || x.Name.Contains(filter);
        }
    }
}
