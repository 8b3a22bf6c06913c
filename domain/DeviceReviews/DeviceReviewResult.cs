using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.DeviceReviews
{
    /// <summary>
    /// A result of a device review, for a device or a group.
    /// </summary>
    public class DeviceReviewResult : AggregateRoot<Guid>
    {
        public virtual Guid ReviewId { get; set; }
        public virtual Guid? DeviceId { get; set; }
        public virtual string Group { get; set; }
        public virtual Guid GroupId { get; set; }
        public virtual ICollection<DeviceReviewScope> DeviceReviewScopes { get; set; } = new List<DeviceReviewScope>();
    }
}
