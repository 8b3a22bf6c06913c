/*
 * Records a fault review of one device in one work order, with creation auditing, holding copies
 * of device and order text, the owner type name and id that failure modes also use, and links to a
 * risk rank and a fault evaluation.
 */
using System;
using Jalrinix.DeviceManagement.RiskRanks;
using Volo.Abp.Domain.Entities.Auditing;

namespace Jalrinix.DeviceManagement.FaultReviewing
{
    /// <summary>
    /// A fault review of a device in a work order, with its risk rank and fault evaluation.
    /// </summary>
    public class DeviceFaultReview : CreationAuditedAggregateRoot<Guid>
    {
        public virtual Guid DeviceId { get; set; }
        public virtual Guid OrderId { get; set; }
        public virtual string DeviceCode { get; set; }
        public virtual string DeviceName { get; set; }
        public virtual string DeviceDescription { get; set; }
        public virtual string EntityId { get; set; }
        public virtual string EntityTypeName { get; set; }
        public virtual string FailureModeCode { get; set; }
        public virtual Guid? ManageOrganizationUnitId { get; set; }
        public virtual string DevicePosition { get; set; }
        public virtual string OrderCode { get; set; }
        /// <summary>
        /// Both flags default to false in a new instance: whether the review is done and whether
        /// its fault has been added as a failure mode.
        /// </summary>
        public virtual bool IsReviewed { get; set; }
        public virtual bool IsAddedToFailureMode { get; set; }
        public virtual Guid? RiskRankId { get; set; }
        public virtual RiskRank RiskRank { get; set; }
        public virtual FaultEvaluation FaultEvaluation { get; set; }
    }
}
