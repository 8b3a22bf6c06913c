/*
 * Records one device review with creation auditing: the device's name, code, organization unit and
 * position are kept as text beside its optional id, and three collections hold reviewers, results
 * and audit log entries.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities.Auditing;

namespace Jalrinix.DeviceManagement.DeviceReviews
{
    /// <summary>
    /// A review of a device, with its reviewers, results and audit log.
    /// </summary>
    public class DeviceReview : CreationAuditedAggregateRoot<Guid>
    {
        public virtual Guid? DeviceId { get; set; }
        public virtual string DeviceName { get; set; }
        public virtual string DeviceCode { get; set; }
        public virtual string DeviceOrganizationUnit { get; set; }
        public virtual string DevicePosition { get; set; }
        public virtual DeviceReviewState State { get; set; }
        /// <summary>
        /// The three collections start as empty lists, so a new review can be added to without a
        /// null check.
        /// </summary>
        public virtual ICollection<DeviceReviewUser> DeviceReviewUsers { get; set; } = new List<DeviceReviewUser>();
        public virtual ICollection<DeviceReviewResult> DeviceReviewResults { get; set; } = new List<DeviceReviewResult>();
        public virtual ICollection<DeviceReviewAuditLogging> AuditLoggings { get; set; } = new List<DeviceReviewAuditLogging>();
    }
}
