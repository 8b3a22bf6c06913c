using System;
using System.Linq.Expressions;
using Volo.Abp.Specifications;

namespace Jalrinix.DeviceManagement.Products
{
    /// <summary>
    /// Matches products whose name or code contains the filter text.
    /// </summary>
    public class FilterProductSpecification : Specification<Product>
    {
        private readonly string _filter;

        public FilterProductSpecification(string filter)
        {
            _filter = filter;
        }

        public override Expression<Func<Product, bool>> ToExpression()
        {
            var filter = _filter;
            return x => x.Name.Contains(filter) || x.Code.Contains(filter);
        }
    }
}
