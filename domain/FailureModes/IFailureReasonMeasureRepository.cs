using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.FailureModes
{
    /// <summary>
    /// Stores failure reason measures and queries those of one reason.
    /// </summary>
    public interface IFailureReasonMeasureRepository : IRepository<FailureReasonMeasure, Guid>
    {
        Task<FailureReasonMeasure> FindAsync(Guid id, CancellationToken cancellationToken = default);

        Task<List<FailureReasonMeasure>> GetListAllAsync(Guid reasonId, bool includeDetails = true, CancellationToken cancellationToken = default);
    }
}
