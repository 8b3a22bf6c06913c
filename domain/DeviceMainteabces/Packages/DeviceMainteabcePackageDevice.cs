using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.DeviceMainteabces.Packages
{
    /// <summary>
    /// A device covered by a maintenance package.
    /// </summary>
    public class DeviceMainteabcePackageDevice : Entity<Guid>
    {
        public virtual Guid DeviceMainteabcePackageId { get; set; }
    }
}
