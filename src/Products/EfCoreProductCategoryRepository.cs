/*
 * Gives access to ProductCategory entities keyed by Guid through the generic EF Core repository
 * over the device management context, with no queries beyond the inherited ones.
 */
using Jalrinix.DeviceManagement.Products;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using System;

namespace Jalrinix.DeviceManagement.Products
{
    public class EfCoreProductCategoryRepository : EfCoreRepository<DeviceManagementDbContext, ProductCategory, Guid>, IProductCategoryRepository
    {
        public EfCoreProductCategoryRepository(
            IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }
    }
}
