using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.FailureModes
{
    /// <summary>
    /// A link between a device and a failure mode.
    /// </summary>
    public class DeviceFailureMode : AggregateRoot<Guid>
    {
        public virtual Guid DeviceId { get; set; }
        public virtual Guid FailureModeId { get; set; }
    }
}
