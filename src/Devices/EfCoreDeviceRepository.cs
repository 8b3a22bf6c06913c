using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.Devices
{
    /// <summary>
    /// Device repository: filtered lists and counts, where every criterion left null or empty is
    /// ignored.
    /// </summary>
    public class EfCoreDeviceRepository : EfCoreRepository<DeviceManagementDbContext, Device, Guid>, IDeviceRepository
    {
        public EfCoreDeviceRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
        : base(dbContextProvider) { }
        /// <summary>
        /// 根据查询条件构造IQueryable数据
        /// </summary>
        /// <param name="filterText">文本</param>
        /// <param name="categoryId">分类ID</param>
        /// <param name="supplierId">供应商ID</param>
        /// <param name="userId">负责人ID</param>
        /// <param name="organizationUnitId">机构ID</param>
        /// <param name="code">编码</param>
        /// <param name="serialNnumber">序列号</param>
        /// <param name="status">状态</param>
        /// <param name="includeDetails">包含详细信息</param>
        /// <returns>IQueryable数据</returns>
        public async Task<IQueryable<Device>> ApplyFilter(
                string filterText = null,
                Guid? categoryId = null,
                Guid? supplierId = null,
                Guid? userId = null,
                Guid? organizationUnitId = null,
                string code = null,
                string serialNnumber = null,
                DeviceStatus? status = null,
                bool includeDetails = false)
        {
            // Each WhereIf narrows the query with AND. For example, a categoryId and a status
            // together return only devices that meet both. The HasValue checks mean that, once an
            // id is given, devices whose matching column is null are never returned. Code and
            // serial number use exact equality, not substring matching.
            var query = (await GetQueryableAsync())
                .IncludeDetails(includeDetails)
                .Where(new FilterDeviceSpecification(filterText))
                .WhereIf(categoryId.HasValue, x => x.CategoryId.HasValue && x.CategoryId.Value == categoryId.Value)
                .WhereIf(supplierId.HasValue, x => x.SupplierId.HasValue && x.SupplierId.Value == supplierId.Value)
                .WhereIf(userId.HasValue, x => x.DutyOfficerId.HasValue && x.DutyOfficerId.Value == userId.Value)
                .WhereIf(organizationUnitId.HasValue, x => x.OrganizationUnitId.HasValue && x.OrganizationUnitId.Value == organizationUnitId.Value)
                .WhereIf(!code.IsNullOrEmpty(), x => x.Code == code)
                .WhereIf(!serialNnumber.IsNullOrEmpty(), x => !string.IsNullOrEmpty(x.SerialNnumber) && x.SerialNnumber == serialNnumber)
                .WhereIf(status.HasValue, x => x.Status == status);
                // The query is returned without being run, so callers can still add counting,
                // sorting or paging before it goes to the database.
                return query;

        }
        /// <summary>
        /// 返回IQueryable实体的数量
        /// </summary>
        /// <param name="filterText">文本</param>
        /// <param name="categoryId">分类ID</param>
        /// <param name="supplierId">供应商ID</param>
        /// <param name="userId">负责人ID</param>
        /// <param name="organizationUnitId">机构ID</param>
        /// <param name="code">编码</param>
        /// <param name="serialNnumber">序列号</param>
        /// <param name="status">状态</param>
        /// <returns>IQueryable实体的数量</returns>
        public async Task<long> GetCountAsync(
            string filterText = null,
            Guid? categoryId = null,
            Guid? supplierId = null,
            Guid? userId = null,
            Guid? organizationUnitId = null,
            string code = null,
            string serialNnumber = null,
            DeviceStatus? status = null,
            CancellationToken cancellationToken = default)
        {
            // includeDetails is left at false because a count needs no related data loaded.
            return await (await ApplyFilter(filterText, categoryId, supplierId, userId, organizationUnitId, code, serialNnumber, status))
                .CountAsync(GetCancellationToken(cancellationToken));
        }
        /// <summary>
        /// 根据指定的过滤方式返回设备列表
        /// </summary>
        /// <param name="filterText">文本过滤</param>
        /// <param name="categoryId">分类ID</param>
        /// <param name="supplierId">供应商ID</param>
        /// <param name="userId">负责人ID</param>
        /// <param name="organizationUnitId">机构ID</param>
        /// <param name="code">编码</param>
        /// <param name="serialNnumber">序列号</param>
        /// <param name="status">状态</param>
        /// <param name="sorting">排序方式</param>
        /// <param name="maxResultCount">最大记录数</param>
        /// <param name="skipCount">调过的记录条数</param>
        /// <param name="includeDetails">包含详细信息</param>
        /// <returns></returns>
        public async Task<List<Device>> GetListAsync(
            string filterText = null,
            Guid? categoryId = null,
            Guid? supplierId = null,
            Guid? userId = null,
            Guid? organizationUnitId = null,
            string code = null,
            string serialNnumber = null,
            DeviceStatus? status = null,
            string sorting = null,
            int maxResultCount = int.MaxValue,
            int skipCount = 0,
            bool includeDetails = false,
            CancellationToken cancellationToken = default)
        {
            // The filters are applied before sorting and paging, so skipCount and maxResultCount
            // count only matching devices.
            var devices = await ApplyFilter(filterText, categoryId, supplierId, userId, organizationUnitId, code, serialNnumber, status, includeDetails);
            // A null or blank sorting falls back to CreationTime; any other string is parsed by
            // System.Linq.Dynamic.Core at run time. With the defaults skipCount 0 and
            // maxResultCount int.MaxValue, every matching device is returned.
            return await devices.OrderBy(string.IsNullOrWhiteSpace(sorting) ? nameof(Device.CreationTime) : sorting)
                .PageBy(skipCount, maxResultCount).ToListAsync(GetCancellationToken(cancellationToken));
        }
    }
}
