/*
 * Specification that keeps maintenance standards whose Name contains the given text, for use in
 * repository queries.
 */
using System;
using System.Linq.Expressions;
using Volo.Abp.Specifications;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// Matches maintenance standards whose name contains the filter text.
    /// </summary>
    public class DeviceMainteabceFilterSpecification : Specification<DeviceMainteabce>
    {
        private readonly string _filter;

        public DeviceMainteabceFilterSpecification(string filter)
        {
            _filter = filter;
        }

        public override Expression<Func<DeviceMainteabce, bool>> ToExpression()
        {
            // The lambda captures this local, so the expression tree closes over a plain value
            // rather than over the specification instance.
            var filter = _filter;
            return x => x.Name.Contains(filter);
        }
    }
}
