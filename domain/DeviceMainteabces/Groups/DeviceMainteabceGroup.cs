using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.DeviceMainteabces.Groups
{
    /// <summary>
    /// A group of maintenance standards owned by an organization unit.
    /// </summary>
    public class DeviceMainteabceGroup : AggregateRoot<Guid>
    {
        public virtual string Name { get; set; }
        public virtual Guid? OrganizationUnitId { get; set; }
        public virtual DeviceMainteabceGroupState State { get; set; }
    }
}
