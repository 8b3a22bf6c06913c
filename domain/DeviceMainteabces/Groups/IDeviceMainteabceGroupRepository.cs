/*
 * Contract that counts and lists maintenance groups by text, organization unit, state and an
 * optional id list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.DeviceMainteabces.Groups
{
    /// <summary>
    /// Stores maintenance groups.
    /// </summary>
    public interface IDeviceMainteabceGroupRepository : IRepository<DeviceMainteabceGroup, Guid>
    {
        /// <summary>
        /// Every filter defaults to null, so a call with no arguments states no filter.
        /// </summary>
        Task<int> GetCountAsync(
            string filter = null,
            Guid? organizationUnitId = null,
            DeviceMainteabceGroupState? state = null,
            List<Guid> ids = null);

        /// <summary>
        /// Takes the same filters as the count. Paging defaults to skip 0 and take int.MaxValue,
        /// which is the whole filtered set.
        /// </summary>
        Task<List<DeviceMainteabceGroup>> GetListAsync(
            string filter = null,
            Guid? organizationUnitId = null,
            DeviceMainteabceGroupState? state = null,
            List<Guid> ids = null,
            string sorting = null,
            int skipCount = 0,
            int maxResultCount = int.MaxValue);
    }
}
