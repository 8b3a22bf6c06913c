// Plain stand-ins for the maker's other modules (work list, extended properties, attachments, tags,
// todo), whose packages are not served here: module classes with no services, and model
// configuration calls that map nothing. Device management calls only these.
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Modularity;

namespace Jalrinix.WorkList.EntityFrameworkCore
{
    public class WorkListEntityFrameworkCoreModule : AbpModule
    {
    }

    public static class WorkListDbContextModelCreatingExtensions
    {
        public static void ConfigureWorkList(this ModelBuilder builder)
        {
        }
    }
}

namespace Jalrinix.ExtendPropertyManagement.EntityFrameworkCore
{
    public class ExtendPropertyManagementEntityFrameworkCoreModule : AbpModule
    {
    }

    public static class ExtendPropertyManagementDbContextModelCreatingExtensions
    {
        public static void ConfigureExtendPropertyManagement(this ModelBuilder builder)
        {
        }
    }
}

namespace Jalrinix.AttachmentManagement.EntityFrameworkCore
{
    public class AttachmentManagementEntityFrameworkCoreModule : AbpModule
    {
    }

    public static class AttachmentManagementDbContextModelCreatingExtensions
    {
        public static void ConfigureAttachmentManagement(this ModelBuilder builder)
        {
        }
    }
}

namespace Abp.TagManagement.EntityFrameworkCore
{
    public class AbpTagManagementEntityFrameworkCoreModule : AbpModule
    {
    }

    public static class AbpTagManagementDbContextModelCreatingExtensions
    {
        public static void ConfigureAbpTagManagement(this ModelBuilder builder)
        {
        }
    }
}

namespace Jalrinix.Todo.EntityFrameworkCore
{
    public class TodoEntityFrameworkCoreModule : AbpModule
    {
    }
}
