using System;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.RiskAssessments
{
    /// <summary>
    /// Stores risk assessments and finds one by name.
    /// </summary>
    public interface IRiskAssessmentRepository : IRepository<RiskAssessment, Guid>
    {
        Task<RiskAssessment> FindByNameAsync(string name, CancellationToken cancellationToken = default);
    }
}
