using System;
using System.Collections.Generic;
using Jalrinix.DeviceManagement.Products;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.ProductTemplates
{
    /// <summary>
    /// A node of a product tree template; a node with no parent is a top node.
    /// </summary>
    public class ProductTreeTemplate : AggregateRoot<Guid>
    {
        public virtual Guid? ParentId { get; set; }
        public virtual string NodeName { get; set; }
        public virtual int SortNum { get; set; }
        public virtual ICollection<OptionalDeviceVersion> OptionalDeviceVersions { get; set; } = new List<OptionalDeviceVersion>();
    }
}
