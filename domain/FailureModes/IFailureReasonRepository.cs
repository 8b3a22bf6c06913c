/*
 * Declares failure reason storage with lookups by id or by code under one failure mode, and a list
 * of one mode's reasons.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.FailureModes
{
    /// <summary>
    /// Stores failure reasons and queries those of one failure mode.
    /// </summary>
    public interface IFailureReasonRepository : IRepository<FailureReason, Guid>
    {
        Task<FailureReason> FindAsync(Guid id, CancellationToken cancellationToken = default);

        Task<FailureReason> FindByCodeAsync(string code, Guid failureModeId, CancellationToken cancellationToken = default);

        /// <summary>
        /// The filter defaults to null here, unlike the empty-string default used by the failure
        /// mode queries.
        /// </summary>
        Task<List<FailureReason>> GetListAsync(Guid failureModeId, string filter = null, CancellationToken cancellationToken = default);
    }
}
