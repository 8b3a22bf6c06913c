using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// An article attached to a maintenance work order.
    /// </summary>
    public class DeviceMainteabceWorkOrderArticle : Entity<Guid>
    {
        public virtual Guid DeviceMainteabceWorkOrderId { get; set; }
    }
}
