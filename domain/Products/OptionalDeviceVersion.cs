using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.Products
{
    /// <summary>
    /// A device version allowed on a product tree node or a product tree template node.
    /// </summary>
    public class OptionalDeviceVersion : Entity<Guid>
    {
        public virtual Guid? ProductTreeId { get; set; }
        public virtual Guid? ProductTreeTemplateId { get; set; }
    }
}
