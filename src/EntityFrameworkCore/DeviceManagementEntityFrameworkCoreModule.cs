/*
 * Registers the device management DbContext with ABP together with its repositories, after the
 * listed EF Core modules are configured, and defines model builder options carrying a table prefix
 * and schema.
 */
using Volo.Abp.Modularity;
using Abp.TagManagement.EntityFrameworkCore;
using Jalrinix.AbpExtensions.EntityFrameworkCore;
using Jalrinix.AbpExtensions.Users.EntityFrameworkCore;
using Jalrinix.AttachmentManagement.EntityFrameworkCore;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Jalrinix.ExtendPropertyManagement.EntityFrameworkCore;
using Jalrinix.WorkList.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore.Modeling;
using Jalrinix.AbpExtensions.Users;
using Jalrinix.DeviceManagement.Users;
using Jalrinix.Todo.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.EntityFrameworkCore;

/// <summary>
/// ABP initializes every listed module before this one, so their DbContexts and repositories are
/// registered first.
/// </summary>
[DependsOn(
    typeof(DeviceManagementDomainModule),
    typeof(AbpEntityFrameworkCoreModule),
    typeof(ExtendPropertyManagementEntityFrameworkCoreModule),
    typeof(AbpTagManagementEntityFrameworkCoreModule),
    typeof(AttachmentManagementEntityFrameworkCoreModule),
    typeof(HdAbpExtensionsEntityFrameworkCoreModule),
    typeof(WorkListEntityFrameworkCoreModule),
    typeof(HdAbpExtensionsUsersEntityFrameworkCoreModule),
    typeof(TodoEntityFrameworkCoreModule)
)]
public class DeviceManagementEntityFrameworkCoreModule : AbpModule
{

    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        // Repository registrations happen inside the AddAbpDbContext options callback, so they
        // apply to DeviceManagementDbContext only.
        context.Services.AddAbpDbContext<DeviceManagementDbContext>(options =>
        {
            options.AddCustomRepositories<DeviceManagementDbContext, DeviceManagementDomainModule, DeviceManagementEntityFrameworkCoreModule>();
            // Passing true registers default repositories for all entities of the context, not
            // only aggregate roots.
            options.AddDefaultRepositories(true);
            options.AddCustomRepositorie<IJalrizoUserRepository, UserRepository>();

        });

    }
}

public class DeviceManagementModelBuilderConfigurationOptions : AbpModelBuilderConfigurationOptions
{
    /// <summary>
    /// Defaults give no table prefix and a null schema, both handed to the base options unchanged.
    /// </summary>
    public DeviceManagementModelBuilderConfigurationOptions(
        string tablePrefix = "",
        string schema = null)
        : base(
            tablePrefix,
            schema)
    {

    }
}
