/*
 * Holds one logged device failure against a work order, with its cause kind and a review flag. The
 * creation-audited base adds the creation time and the creator.
 */
using System;
using Jalrinix.DeviceManagement.FailureModes;
using Volo.Abp.Domain.Entities.Auditing;

namespace Jalrinix.DeviceManagement.DeviceFailures
{
    /// <summary>
    /// A logged failure of a device in a work order.
    /// </summary>
    public class DeviceFailureLogging : CreationAuditedAggregateRoot<Guid>
    {
        public virtual Guid DeviceId { get; set; }
        public virtual Guid OrderId { get; set; }
        public virtual FailureReasonType ReasonType { get; set; }
        /// <summary>
        /// The failure logging text filter searches this value together with DeviceCode.
        /// </summary>
        public virtual string FailureModeCode { get; set; }
        public virtual string DeviceCode { get; set; }
        public virtual bool IsReviewed { get; set; }
    }
}
