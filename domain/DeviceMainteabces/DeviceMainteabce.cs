/*
 * Aggregate for a maintenance standard. It holds a name, a maintenance kind, a review state and an
 * optional scope by organization unit, system type and device instance model. It owns its device
 * lines, SOPs and articles.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities.Auditing;

namespace Jalrinix.DeviceManagement.DeviceMainteabces
{
    /// <summary>
    /// A maintenance standard: what to maintain, its type, review state and scope.
    /// </summary>
    public class DeviceMainteabce : CreationAuditedAggregateRoot<Guid>
    {
        public virtual string Name { get; set; }
        /// <summary>
        /// An unset value is Routine, the enum's zero member.
        /// </summary>
        public virtual DeviceMainteabceType Type { get; set; }
        /// <summary>
        /// An unset value is Untreated, the enum's zero member.
        /// </summary>
        public virtual AuditState AuditState { get; set; }
        public virtual Guid? OrganizationUnitId { get; set; }
        public virtual Guid? SystemTypeId { get; set; }
        public virtual Guid? DeviceInstanceModelId { get; set; }
        /// <summary>
        /// The owned collections start as empty lists, so items can be added to a new standard
        /// without a null check.
        /// </summary>
        public virtual ICollection<DeviceMainteabceDetail> Details { get; set; } = new List<DeviceMainteabceDetail>();
        public virtual ICollection<DeviceMainteabceSop> Sops { get; set; } = new List<DeviceMainteabceSop>();
        public virtual ICollection<DeviceMainteabceArticle> Articles { get; set; } = new List<DeviceMainteabceArticle>();
    }
}
