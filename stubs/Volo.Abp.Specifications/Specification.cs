// Stand-in for the package Volo.Abp.Specifications (not served here): a query rule kept as an
// expression, so that it can be handed to Where, WhereIf and CountAsync.
using System;
using System.Linq.Expressions;

namespace Volo.Abp.Specifications
{
    public abstract class Specification<T>
    {
        public abstract Expression<Func<T, bool>> ToExpression();

        public static implicit operator Expression<Func<T, bool>>(Specification<T> specification)
        {
            return specification.ToExpression();
        }
    }
}
