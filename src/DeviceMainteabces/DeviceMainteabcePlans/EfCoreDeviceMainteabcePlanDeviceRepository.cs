/*
 * Looks up devices of maintenance plans for listing, filtering first on the owning plans and then
 * on the device rows. GetCountAsync and GetListAsync both build their query through SetFilter with
 * the same arguments, so a count and a page taken with equal filters describe the same set of
 * rows. Plan rows come straight from the DbContext set, while device rows come from the
 * repository's own queryable. The plan query is used only as a subquery on plan ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Volo.Abp;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Jalrinix.DeviceManagement.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.DeviceMainteabces.DeviceMainteabcePlans
{
  public class EfCoreDeviceMainteabcePlanDeviceRepository : EfCoreRepository<DeviceManagementDbContext, DeviceMainteabcePlanDevice, Guid>, IDeviceMainteabcePlanDeviceRepository
  {
    public EfCoreDeviceMainteabcePlanDeviceRepository(
      IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
      : base(dbContextProvider)
    {
    }

    public async Task<int> GetCountAsync(
      string planFilter,
      DateTime? beginTime,
      DateTime? endTime,
      string planDeviceFilter,
      Guid? manageOrganizationUnitId,
      string placeOfStorage,
      string workCenter,
      DeviceMainteabcePlanDeviceState? state)
    {
      var dbContext = await GetDbContextAsync();
      IQueryable<DeviceMainteabcePlan> planQuery = dbContext.DeviceMainteabcePlans.AsQueryable();
      // Only the count runs in the database; no sorting or paging is applied here.
      return await SetFilter(planQuery, await GetQueryableAsync(), planFilter, beginTime, endTime, planDeviceFilter, manageOrganizationUnitId, placeOfStorage, workCenter, state).CountAsync();
    }

    public async Task<List<DeviceMainteabcePlanDevice>> GetListAsync(
      string planFilter,
      DateTime? beginTime,
      DateTime? endTime,
      string planDeviceFilter,
      Guid? manageOrganizationUnitId,
      string placeOfStorage,
      string workCenter,
      DeviceMainteabcePlanDeviceState? state,
      string sorting,
      int skipCount = 0,
      int maxResultCount = int.MaxValue)
    {
      var dbContext = await GetDbContextAsync();
      IQueryable<DeviceMainteabcePlan> planQuery = dbContext.DeviceMainteabcePlans.AsQueryable();
      // Sorting is a Dynamic LINQ string, so a property name with an optional direction such as
      // "DeviceName desc" is accepted, and blank sorting falls back to device name. PageBy then
      // skips skipCount rows and takes maxResultCount.
      return await SetFilter(planQuery, await GetQueryableAsync(), planFilter, beginTime, endTime, planDeviceFilter, manageOrganizationUnitId, placeOfStorage, workCenter, state).OrderBy(string.IsNullOrWhiteSpace(sorting) ? "DeviceName" : sorting).PageBy(skipCount, maxResultCount).ToListAsync();
    }

    private static IQueryable<DeviceMainteabcePlanDevice> SetFilter(
      IQueryable<DeviceMainteabcePlan> planQuery,
      IQueryable<DeviceMainteabcePlanDevice> query,
      string planFilter,
      DateTime? beginTime,
      DateTime? endTime,
      string planDeviceFilter,
      Guid? manageOrganizationUnitId,
      string placeOfStorage,
      string workCenter,
      DeviceMainteabcePlanDeviceState? state)
    {
      // Only published plans qualify. Both time bounds are inclusive on CreationTime, so an
      // endTime at midnight leaves out plans created later that same day.
      IQueryable<DeviceMainteabcePlan> plans = (from x in planQuery
                                                where x.IsPublish == true
                                                select x).WhereIf(!planFilter.IsNullOrWhiteSpace(), x => x.Name.Contains(planFilter)).WhereIf(beginTime.HasValue, x => x.CreationTime >= beginTime.Value).WhereIf(endTime.HasValue, x => x.CreationTime <= endTime.Value);
      // A device must have IsMainteabce set and belong to one of the filtered plans. The device
      // text filter is checked with IsNullOrEmpty, so a whitespace-only value still filters on
      // name or code, unlike the plan name filter.
      return (from x in query
              where x.IsMainteabce == true
              select x into v
              where plans.Select(p => p.Id).Contains(v.DeviceMainteabcePlanId)
              select v).WhereIf(!planDeviceFilter.IsNullOrEmpty(), x => x.DeviceName.Contains(planDeviceFilter) || x.DeviceCode.Contains(planDeviceFilter)).WhereIf(manageOrganizationUnitId.HasValue, x => x.ManageOrganizationUnitId == manageOrganizationUnitId).WhereIf(!placeOfStorage.IsNullOrWhiteSpace(), x => x.PlaceOfStorage == placeOfStorage).WhereIf(!workCenter.IsNullOrWhiteSpace(), x => x.WorkCenter == workCenter).WhereIf(state.HasValue, x => x.State == state.Value);
    }
  }
}
