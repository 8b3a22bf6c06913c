using System;
using System.Linq.Expressions;
using Volo.Abp.Specifications;

namespace Jalrinix.DeviceManagement.DeviceFailures
{
    /// <summary>
    /// Matches failure loggings whose device code or failure mode code contains the text.
    /// </summary>
    public class FilterDeviceFailureLoggingSpecification : Specification<DeviceFailureLogging>
    {
        private readonly string _filter;

        public FilterDeviceFailureLoggingSpecification(string filter)
        {
            _filter = filter;
        }

        public override Expression<Func<DeviceFailureLogging, bool>> ToExpression()
        {
            var filter = _filter;
            return x => x.DeviceCode.Contains(filter) || x.FailureModeCode.Contains(filter);
        }
    }
}
