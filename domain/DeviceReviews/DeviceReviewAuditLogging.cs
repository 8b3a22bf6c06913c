using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.DeviceReviews
{
    /// <summary>
    /// An audit log entry of a device review.
    /// </summary>
    public class DeviceReviewAuditLogging : Entity<Guid>
    {
        public virtual Guid DeviceReviewId { get; set; }
    }
}
