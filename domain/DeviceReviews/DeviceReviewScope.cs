using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.DeviceReviews
{
    /// <summary>
    /// A scored scope of a device review result.
    /// </summary>
    public class DeviceReviewScope : Entity<Guid>
    {
        public virtual Guid DeviceReviewResultId { get; set; }
    }
}
