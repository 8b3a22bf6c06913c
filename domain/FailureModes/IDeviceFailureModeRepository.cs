/*
 * Declares storage for links between devices and failure modes, with a lookup by the device id and
 * failure mode id pair.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.FailureModes
{
    public interface IDeviceFailureModeRepository : IRepository<DeviceFailureMode, Guid>
    {
        Task<DeviceFailureMode> FindAsync(Guid deviceId, Guid failureModeId, CancellationToken cancellationToken = default);
    }
}
