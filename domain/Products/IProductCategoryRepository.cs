using System;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.Products
{
    /// <summary>
    /// Stores product categories.
    /// </summary>
    public interface IProductCategoryRepository : IRepository<ProductCategory, Guid>
    {
    }
}
