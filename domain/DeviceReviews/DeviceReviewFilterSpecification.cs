using System;
using System.Linq.Expressions;
using Volo.Abp.Specifications;

namespace Jalrinix.DeviceManagement.DeviceReviews
{
    /// <summary>
    /// Matches device reviews whose device name or device code contains the filter text.
    /// </summary>
    public class DeviceReviewFilterSpecification : Specification<DeviceReview>
    {
        private readonly string _filter;

        public DeviceReviewFilterSpecification(string filter)
        {
            _filter = filter;
        }

        public override Expression<Func<DeviceReview, bool>> ToExpression()
        {
            var filter = _filter;
            return x => x.DeviceName.Contains(filter) || x.DeviceCode.Contains(filter);
        }
    }
}
