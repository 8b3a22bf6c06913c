using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// A person who works on a maintenance work order.
    /// </summary>
    public class DeviceMainteabceWorkOrderTeamworker : Entity<Guid>
    {
        public virtual Guid DeviceMainteabceWorkOrderId { get; set; }
    }
}
