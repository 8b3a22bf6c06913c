using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.DeviceAccessories
{
    /// <summary>
    /// An accessory attached to a business record by its type name and id.
    /// </summary>
    public class DeviceAccessory : AggregateRoot<Guid>
    {
        public virtual string EntityTypeName { get; set; }
        public virtual string EntityId { get; set; }
    }
}
