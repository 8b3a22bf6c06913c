/*
 * Contract for finding and listing maintenance packages. It sits in the Packagess namespace and
 * imports the package state type from Packages.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.DeviceMainteabces.Packages;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.DeviceMainteabces.Packagess
{
    /// <summary>
    /// Stores maintenance packages.
    /// </summary>
    public interface IDeviceMainteabcePackageRepository : IRepository<DeviceMainteabcePackage, Guid>
    {
        /// <summary>
        /// Finds a package by standard id and month. Day and week default to 0 when the caller
        /// omits them.
        /// </summary>
        Task<DeviceMainteabcePackage> FindAsync(
            Guid deviceMainteabceId,
            int month,
            int day = 0,
            int week = 0);

        /// <summary>
        /// The state filter is an array, so one call can admit several package states.
        /// </summary>
        Task<int> GetCountAsync(
            string filter = null,
            DeviceMainteabcePackageState[] state = null,
            Guid? organizationUnitId = null,
            Guid? systemTypeId = null,
            Guid? deviceInstanceModelId = null,
            CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The default includeDetails is true, unlike the other repositories here. A plain call
        /// requests owned data unless the caller passes false.
        /// </summary>
        Task<List<DeviceMainteabcePackage>> GetListAsync(
            string filter = null,
            DeviceMainteabcePackageState[] state = null,
            Guid? organizationUnitId = null,
            Guid? systemTypeId = null,
            Guid? deviceInstanceModelId = null,
            string sorting = null,
            int skipCount = 0,
            int maxResultCount = int.MaxValue,
            bool includeDetails = true,
            CancellationToken cancellationToken = default(CancellationToken));
    }
}
