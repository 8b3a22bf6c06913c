using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.Devices
{
    /// <summary>
    /// A category of devices; categories form a tree through ParentId.
    /// </summary>
    public class DeviceCategory : AggregateRoot<Guid>
    {
        public virtual string Name { get; set; }
        public virtual string Icon { get; set; }
        public virtual Guid? ParentId { get; set; }
    }
}
