/*
 * Contract that counts and lists plan devices. It filters on the owning plan (planFilter and a
 * time range) and on the device's own fields and state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.DeviceMainteabces.DeviceMainteabcePlans
{
    /// <summary>
    /// Stores the devices of maintenance plans.
    /// </summary>
    public interface IDeviceMainteabcePlanDeviceRepository : IRepository<DeviceMainteabcePlanDevice, Guid>
    {
        /// <summary>
        /// None of the filter parameters has a default, so every caller passes each one, using null
        /// where the type allows it.
        /// </summary>
        Task<int> GetCountAsync(
            string planFilter,
            DateTime? beginTime,
            DateTime? endTime,
            string planDeviceFilter,
            Guid? manageOrganizationUnitId,
            string placeOfStorage,
            string workCenter,
            DeviceMainteabcePlanDeviceState? state);

        /// <summary>
        /// Here skipCount comes before maxResultCount, the reverse of the failure logging
        /// repository. Positional arguments must follow this order.
        /// </summary>
        Task<List<DeviceMainteabcePlanDevice>> GetListAsync(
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
            int maxResultCount = int.MaxValue);
    }
}
