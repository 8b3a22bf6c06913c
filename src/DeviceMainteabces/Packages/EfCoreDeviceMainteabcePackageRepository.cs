/*
 * Reads maintenance packages, each tied to a maintenance record reached through the Mainteabce
 * navigation. GetAsync loads one package by id and raises an error when it is absent. FindAsync
 * picks a package by maintenance id and schedule fields. GetCountAsync and GetListAsync apply the
 * same filters on package state and on fields of the related maintenance record, so a count
 * matches the list built from the same arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Jalrinix.DeviceManagement.DeviceMainteabces.Packagess;
using Jalrinix.DeviceManagement.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.DeviceMainteabces.Packages
{
  public class EfCoreDeviceMainteabcePackageRepository : EfCoreRepository<DeviceManagementDbContext, DeviceMainteabcePackage, Guid>, IDeviceMainteabcePackageRepository
  {
    public EfCoreDeviceMainteabcePackageRepository(
      IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
      : base(dbContextProvider)
    {
    }

    public override async Task<DeviceMainteabcePackage> GetAsync(
      Guid id,
      bool includeDetails = true,
      CancellationToken cancellationToken = default (CancellationToken))
    {
      // Details are included by default. A missing id throws EntityNotFoundException instead of
      // yielding null.
      DeviceMainteabcePackage deviceMainteabcePackage = await (await GetQueryableAsync()).IncludeDetails(includeDetails).FirstOrDefaultAsync(x => x.Id == id, GetCancellationToken(cancellationToken));
      if (deviceMainteabcePackage == null)
        throw new Volo.Abp.Domain.Entities.EntityNotFoundException(typeof(DeviceMainteabcePackage), id);
      return deviceMainteabcePackage;
    }

    public async Task<DeviceMainteabcePackage> FindAsync(
      Guid deviceMainteabceId,
      int month,
      int day = 0,
      int week = 0)
    {
      // Month must match exactly, while day and week are compared only when greater than zero, so
      // FindAsync(id, 3) matches any day and week in month 3. Returns null when nothing matches.
      return await (await GetQueryableAsync()).Where(x=>x.DeviceMainteabceId==deviceMainteabceId&&x.StartMonth==month).WhereIf(day>0,x=>x.Day==day).WhereIf(week>0,x=>x.Week==week).FirstOrDefaultAsync();
    }

    public async Task<int> GetCountAsync(
      string filter = null,
      DeviceMainteabcePackageState[] state = null,
      Guid? organizationUnitId = null,
      Guid? systemTypeId = null,
      Guid? deviceInstanceModelId = null,
      CancellationToken cancellationToken = default (CancellationToken))
    {
      // A null or empty state array keeps every state; otherwise a package matches when its state
      // is one of the array's values. Each id filter rejects packages whose maintenance record has
      // that id unset.
      return await (await GetQueryableAsync()).WhereIf(!filter.IsNullOrEmpty(), x => x.Mainteabce.Name.Contains(filter))
        .WhereIf(!state.IsNullOrEmpty(), x => state.Contains(x.State))
        .WhereIf(systemTypeId.HasValue, x => x.Mainteabce.SystemTypeId.HasValue && x.Mainteabce.SystemTypeId.Value == systemTypeId.Value)
        .WhereIf(deviceInstanceModelId.HasValue, x => x.Mainteabce.DeviceInstanceModelId.HasValue && x.Mainteabce.DeviceInstanceModelId.Value == deviceInstanceModelId.Value)
        .WhereIf(organizationUnitId.HasValue, x => x.Mainteabce.OrganizationUnitId.HasValue && x.Mainteabce.OrganizationUnitId.Value == organizationUnitId.Value).CountAsync(GetCancellationToken(cancellationToken));
    }

    public async Task<List<DeviceMainteabcePackage>> GetListAsync(
      string filter = null,
      DeviceMainteabcePackageState[] state = null,
      Guid? organizationUnitId = null,
      Guid? systemTypeId = null,
      Guid? deviceInstanceModelId = null,
      string sorting = null,
      int skipCount = 0,
      int maxResultCount = int.MaxValue,
      bool includeDetails = true,
      CancellationToken cancellationToken = default (CancellationToken))
    {
      // Applies the same filters as GetCountAsync in a different order. Without sorting, the
      // newest packages come first by CreationTime. Details are included after paging and can be
      // turned off with includeDetails.
      return await (await GetQueryableAsync()).WhereIf(!filter.IsNullOrEmpty(), x => x.Mainteabce.Name.Contains(filter))
        .WhereIf(systemTypeId.HasValue, x => x.Mainteabce.SystemTypeId.HasValue && x.Mainteabce.SystemTypeId.Value == systemTypeId.Value)
        .WhereIf(deviceInstanceModelId.HasValue, x => x.Mainteabce.DeviceInstanceModelId.HasValue && x.Mainteabce.DeviceInstanceModelId.Value == deviceInstanceModelId.Value)
        .WhereIf(organizationUnitId.HasValue, x => x.Mainteabce.OrganizationUnitId.HasValue && x.Mainteabce.OrganizationUnitId.Value == organizationUnitId.Value)
        .WhereIf(!state.IsNullOrEmpty(), x => state.Contains(x.State)).OrderBy(string.IsNullOrWhiteSpace(sorting) ? "CreationTime desc" : sorting).PageBy(skipCount, maxResultCount).IncludeDetails(includeDetails).ToListAsync(GetCancellationToken(cancellationToken));
    }
  }
}
