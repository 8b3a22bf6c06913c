using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// An article attached to a maintenance standard.
    /// </summary>
    public class DeviceMainteabceArticle : Entity<Guid>
    {
        public virtual Guid DeviceMainteabceId { get; set; }
    }
}
