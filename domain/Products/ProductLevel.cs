using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.Products
{
    /// <summary>
    /// A product level.
    /// </summary>
    public class ProductLevel : AggregateRoot<Guid>
    {
        public virtual string Name { get; set; }
    }
}
