using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// A device line of a maintenance standard.
    /// </summary>
    public class DeviceMainteabceDetail : AggregateRoot<Guid>
    {
        public virtual Guid DeviceMainteabceId { get; set; }
        public virtual string DeviceName { get; set; }
        public virtual int Sort { get; set; }
    }
}
