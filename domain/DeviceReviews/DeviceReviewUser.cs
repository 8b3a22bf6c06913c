using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.DeviceReviews
{
    /// <summary>
    /// A user taking part in a device review.
    /// </summary>
    public class DeviceReviewUser : Entity<Guid>
    {
        public virtual Guid DeviceReviewId { get; set; }
    }
}
