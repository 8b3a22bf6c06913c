/*
 * Contract that counts and lists maintenance plans by text, time range, publish flag, state and an
 * optional id list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.DeviceMainteabces.DeviceMainteabcePlans
{
    /// <summary>
    /// Stores maintenance plans.
    /// </summary>
    public interface IDeviceMainteabcePlanRepository : IRepository<DeviceMainteabcePlan, Guid>
    {
        /// <summary>
        /// The first four parameters are required and may be passed as null. State and ids are
        /// optional.
        /// </summary>
        Task<int> GetCountAsync(
            string filter, DateTime? beginTime, DateTime? endTime, bool? isPublish,
            DeviceMainteabcePlanState? state = null, List<Guid> ids = null);

        /// <summary>
        /// Takes the same filters as the count, plus sorting and paging that defaults to the whole
        /// set.
        /// </summary>
        Task<List<DeviceMainteabcePlan>> GetListAsync(
            string filter, DateTime? beginTime, DateTime? endTime, bool? isPublish,
            DeviceMainteabcePlanState? state = null, List<Guid> ids = null,
            string sorting = null, int skipCount = 0, int maxResultCount = int.MaxValue);
    }
}
