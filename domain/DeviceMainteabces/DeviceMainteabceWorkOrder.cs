/*
 * Aggregate for a maintenance work order raised from a maintenance standard. It holds its time
 * window, state and optional package, and owns its teamworkers, articles, devices and audit
 * records.
 */
using System;
using System.Collections.Generic;
using Jalrinix.DeviceManagement.Audits;
using Volo.Abp.Domain.Entities.Auditing;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// A maintenance work order raised from a maintenance standard.
    /// </summary>
    public class DeviceMainteabceWorkOrder : CreationAuditedAggregateRoot<Guid>
    {
        public virtual Guid DeviceMainteabceId { get; set; }
        /// <summary>
        /// Navigation to the standard that DeviceMainteabceId refers to.
        /// </summary>
        public virtual DeviceMainteabce Mainteabce { get; set; }
        public virtual string WorkOrderName { get; set; }
        /// <summary>
        /// Read by the pending, auditing and completed specifications. The deferred-completed
        /// specification also checks it.
        /// </summary>
        public virtual WorkOrderState State { get; set; }
        public virtual DateTime BeginTime { get; set; }
        /// <summary>
        /// The deferral specifications compare either FinishTime or the supplied current time
        /// against this value.
        /// </summary>
        public virtual DateTime EndTime { get; set; }
        /// <summary>
        /// Null counts as unfinished in the deferral specifications.
        /// </summary>
        public virtual DateTime? FinishTime { get; set; }
        public virtual Guid? OrganizationUnitId { get; set; }
        /// <summary>
        /// Matched by id in the repository's GetListByPackageAsync.
        /// </summary>
        public virtual Guid? PackageId { get; set; }
        public virtual ICollection<DeviceMainteabceWorkOrderTeamworker> DeviceMainteabceWorkOrderTeamworkers { get; set; } = new List<DeviceMainteabceWorkOrderTeamworker>();
        public virtual ICollection<DeviceMainteabceWorkOrderArticle> Articles { get; set; } = new List<DeviceMainteabceWorkOrderArticle>();
        /// <summary>
        /// WorkOrderIsAuditedSpecification searches these records for a matching AuditorId.
        /// </summary>
        public virtual ICollection<AuditRecord> AuditRecords { get; set; } = new List<AuditRecord>();
        public virtual ICollection<DeviceMainteabceWorkOrderDevice> Devices { get; set; } = new List<DeviceMainteabceWorkOrderDevice>();
    }
}
