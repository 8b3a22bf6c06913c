/*
 * Holds a device with creation auditing, linked by id to an optional category, supplier, duty
 * officer and organization unit.
 */
using System;
using Jalrinix.DeviceManagement.Suppliers;
using Volo.Abp.Domain.Entities.Auditing;

namespace Jalrinix.DeviceManagement.Devices
{
    /// <summary>
    /// A device, with its category, supplier, duty officer and organization unit.
    /// </summary>
    public class Device : CreationAuditedAggregateRoot<Guid>
    {
        public virtual Guid? CategoryId { get; set; }
        public virtual DeviceCategory Category { get; set; }
        public virtual Guid? SupplierId { get; set; }
        public virtual Supplier Supplier { get; set; }
        public virtual Guid? DutyOfficerId { get; set; }
        public virtual Guid? OrganizationUnitId { get; set; }
        /// <summary>
        /// Code, SerialNnumber and Name are the three fields FilterDeviceSpecification searches by
        /// substring.
        /// </summary>
        public virtual string Code { get; set; }
        public virtual string SerialNnumber { get; set; }
        public virtual DeviceStatus Status { get; set; }
        public virtual string Name { get; set; }
    }
}
