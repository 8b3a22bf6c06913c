/*
 * Declares failure mode storage in which every query takes an owner as an entity type name plus an
 * entity id, matching the two owner fields on FailureMode.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.FailureModes
{
    /// <summary>
    /// Stores failure modes and queries those of one owner.
    /// </summary>
    public interface IFailureModeRepository : IRepository<FailureMode, Guid>
    {
        Task<FailureMode> FindByCodeAsync(string entityTypeName, string entityId, string code, CancellationToken cancellationToken = default);

        Task<int> GetCountAsync(string entityTypeName, string entityId, string filter = "", CancellationToken cancellationToken = default);

        Task<List<FailureMode>> GetListAllAsync(string entityTypeName, string entityId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Here and in GetCountAsync the filter defaults to an empty string rather than null; this
        /// list returns every match unless skipCount and maxResultCount are set.
        /// </summary>
        Task<List<FailureMode>> GetListAsync(string entityTypeName, string entityId, string filter = "", string sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, bool includeDetails = false, CancellationToken cancellationToken = default);
    }
}
