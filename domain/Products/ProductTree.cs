using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.Products
{
    /// <summary>
    /// A node of a product tree; a node with no parent is a top node.
    /// </summary>
    public class ProductTree : AggregateRoot<Guid>
    {
        public virtual Guid? ParentId { get; set; }
        public virtual string Code { get; set; }
        public virtual string Name { get; set; }
        public virtual string PositionNumber { get; set; }
        public virtual Guid ProductTreeTemplateId { get; set; }
        public virtual Guid? CategoryId { get; set; }
        public virtual ProductCategory Category { get; set; }
        public virtual ICollection<OptionalDeviceVersion> OptionalDeviceVersions { get; set; } = new List<OptionalDeviceVersion>();
        public virtual ICollection<ProductTreeAsset> ProductTreeAssets { get; set; } = new List<ProductTreeAsset>();
    }
}
