using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// A standard operating procedure attached to a maintenance standard.
    /// </summary>
    public class DeviceMainteabceSop : Entity<Guid>
    {
        public virtual Guid DeviceMainteabceId { get; set; }
    }
}
