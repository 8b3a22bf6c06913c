using System;
using System.Linq.Expressions;
using Volo.Abp.Specifications;

namespace Jalrinix.DeviceManagement.Products
{
    /// <summary>
    /// Matches product tree nodes whose code or name contains the filter text.
    /// </summary>
    public class FilterProductTreeSpecification : Specification<ProductTree>
    {
        private readonly string _filter;

        public FilterProductTreeSpecification(string filter)
        {
            _filter = filter;
        }

        public override Expression<Func<ProductTree, bool>> ToExpression()
        {
            var filter = _filter;
            return x => x.Code.Contains(filter) || x.Name.Contains(filter);
        }
    }
}
