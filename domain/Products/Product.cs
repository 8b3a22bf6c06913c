using System;
using Jalrinix.DeviceManagement.ProductTemplates;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.Products
{
    /// <summary>
    /// A stocked product, linked to a product tree and a product template.
    /// </summary>
    public class Product : AggregateRoot<Guid>
    {
        public virtual string Name { get; set; }
        public virtual string Code { get; set; }
        public virtual string PositionNumber { get; set; }
        public virtual Guid? TreeId { get; set; }
        public virtual Guid? CategoryId { get; set; }
        public virtual ProductCategory Category { get; set; }
        public virtual Guid? ProductTemplateId { get; set; }
        public virtual ProductTemplate ProductTemplate { get; set; }
    }
}
