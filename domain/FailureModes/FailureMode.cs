using System;
using Volo.Abp.Domain.Entities.Auditing;

namespace Jalrinix.DeviceManagement.FailureModes
{
    /// <summary>
    /// A failure mode of an owner identified by its type name and id.
    /// </summary>
    public class FailureMode : CreationAuditedAggregateRoot<Guid>
    {
        public virtual string EntityTypeName { get; set; }
        public virtual string EntityId { get; set; }
        public virtual string Code { get; set; }
        public virtual string Name { get; set; }
    }
}
