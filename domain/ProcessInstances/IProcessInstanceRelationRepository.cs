using System;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.ProcessInstances
{
    /// <summary>
    /// Stores process instance relations.
    /// </summary>
    public interface IProcessInstanceRelationRepository : IRepository<ProcessInstanceRelation, Guid>
    {
    }
}
