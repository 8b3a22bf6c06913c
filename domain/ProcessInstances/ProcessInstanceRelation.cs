using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.ProcessInstances
{
    /// <summary>
    /// A link between a business record and a process instance.
    /// </summary>
    public class ProcessInstanceRelation : AggregateRoot<Guid>
    {
    }
}
