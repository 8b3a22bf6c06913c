/*
 * Provides the Entity Framework Core repository for ProcessInstanceRelation entities keyed by
 * Guid. It adds no queries of its own, so every operation comes from the ABP base EfCoreRepository
 * over DeviceManagementDbContext.
 */
using System;
using Jalrinix.DeviceManagement;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories;
using Jalrinix.DeviceManagement.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.ProcessInstances
{
    public class EfCoreProcessInstanceRelationRepository : EfCoreRepository<DeviceManagementDbContext, ProcessInstanceRelation, Guid>, IProcessInstanceRelationRepository
    {
        public EfCoreProcessInstanceRelationRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }
    }
}
