using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.Products
{
    /// <summary>
    /// A category of products and product tree nodes.
    /// </summary>
    public class ProductCategory : AggregateRoot<Guid>
    {
    }
}
