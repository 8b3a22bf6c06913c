using Volo.Abp.Modularity;

namespace Jalrinix.DeviceManagement
{
    /// <summary>
    /// The domain layer of device management: entities, specifications and repository interfaces.
    /// </summary>
    public class DeviceManagementDomainModule : AbpModule
    {
    }
}
