/*
 * Aggregate for one device inside a maintenance plan, tied to the plan by DeviceMainteabcePlanId.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.DeviceMainteabces.DeviceMainteabcePlans
{
    /// <summary>
    /// A device listed in a maintenance plan.
    /// </summary>
    public class DeviceMainteabcePlanDevice : AggregateRoot<Guid>
    {
        public virtual Guid DeviceMainteabcePlanId { get; set; }
        public virtual bool IsMainteabce { get; set; }
        public virtual string DeviceName { get; set; }
        public virtual string DeviceCode { get; set; }
        /// <summary>
        /// This field, PlaceOfStorage and WorkCenter match filter parameters of the plan device
        /// repository.
        /// </summary>
        public virtual Guid? ManageOrganizationUnitId { get; set; }
        public virtual string PlaceOfStorage { get; set; }
        public virtual string WorkCenter { get; set; }
        /// <summary>
        /// An unset value is Pending, the enum's zero member.
        /// </summary>
        public virtual DeviceMainteabcePlanDeviceState State { get; set; }
    }
}
