using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// A spare part used in a maintenance work order result.
    /// </summary>
    public class DeviceMainteabceWorkOrderResultSparePart : Entity<Guid>
    {
        public virtual Guid DeviceMainteabceWorkOrderResultId { get; set; }
    }
}
