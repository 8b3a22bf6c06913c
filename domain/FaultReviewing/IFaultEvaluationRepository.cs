using System;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.FaultReviewing
{
    /// <summary>
    /// Stores fault evaluations and finds the one of a fault review.
    /// </summary>
    public interface IFaultEvaluationRepository : IRepository<FaultEvaluation, Guid>
    {
        Task<FaultEvaluation> FindByReviewAsync(Guid faultReviewId, CancellationToken cancellationToken = default);
    }
}
