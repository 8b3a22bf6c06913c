using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// A device covered by a maintenance work order.
    /// </summary>
    public class DeviceMainteabceWorkOrderDevice : Entity<Guid>
    {
        public virtual Guid DeviceMainteabceWorkOrderId { get; set; }
    }
}
