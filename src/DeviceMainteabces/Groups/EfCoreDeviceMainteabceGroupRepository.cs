/*
 * Counts and pages maintenance groups through one shared SetFilter, so a count and a page agree
 * when given the same filter arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Jalrinix.DeviceManagement.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.DeviceMainteabces.Groups
{
  public class EfCoreDeviceMainteabceGroupRepository : EfCoreRepository<DeviceManagementDbContext, DeviceMainteabceGroup, Guid>, IDeviceMainteabceGroupRepository
  {
    public EfCoreDeviceMainteabceGroupRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
      : base(dbContextProvider)
    {
    }

    public async Task<int> GetCountAsync(
      string filter = null,
      Guid? organizationUnitId = null,
      DeviceMainteabceGroupState? state = null,
      List<Guid> ids = null)
    {
      return await SetFilter(await GetQueryableAsync(), filter, organizationUnitId, state, ids).CountAsync();
    }

    public async Task<List<DeviceMainteabceGroup>> GetListAsync(
      string filter = null,
      Guid? organizationUnitId = null,
      DeviceMainteabceGroupState? state = null,
      List<Guid> ids = null,
      string sorting = null,
      int skipCount = 0,
      int maxResultCount = int.MaxValue)
    {
      // Blank sorting falls back to ordering by Name; otherwise any Dynamic LINQ sorting string is
      // accepted.
      return await SetFilter(await GetQueryableAsync(), filter, organizationUnitId, state, ids).OrderBy(string.IsNullOrWhiteSpace(sorting) ? "Name" : sorting).PageBy(skipCount, maxResultCount).ToListAsync();
    }

    private static IQueryable<DeviceMainteabceGroup> SetFilter(
      IQueryable<DeviceMainteabceGroup> query,
      string filter = null,
      Guid? organizationUnitId = null,
      DeviceMainteabceGroupState? state = null,
      List<Guid> ids = null)
    {
      // When ids is given, it replaces the state filter, because state is applied only while ids
      // is null. An empty, non-null ids list matches no rows. The organization filter leaves out
      // groups whose OrganizationUnitId is null. The name filter uses IsNullOrEmpty, so a
      // whitespace string still narrows the result.
      return query.WhereIf(!filter.IsNullOrEmpty(), x => x.Name.Contains(filter))
        .WhereIf(organizationUnitId.HasValue, x => x.OrganizationUnitId.HasValue && x.OrganizationUnitId.Value == organizationUnitId.Value)
        .WhereIf(state.HasValue && ids == null, x => x.State == state.Value)
        .WhereIf(ids != null, x => ids.Contains(x.Id));
    }
  }
}
