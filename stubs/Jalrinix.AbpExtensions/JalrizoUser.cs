// Stand-in for the maker's packages Jalrinix.AbpExtensions.Users and .Users.EntityFrameworkCore (not
// served here): the user entity that a module stores in its own database, its repository and module.
using System;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;

namespace Jalrinix.AbpExtensions.Users
{
    /// <summary>
    /// A user as the modules that refer to users keep it.
    /// </summary>
    public class JalrizoUser : AggregateRoot<Guid>
    {
    }

    public interface IJalrizoUserRepository : IRepository<JalrizoUser, Guid>
    {
    }
}

namespace Jalrinix.AbpExtensions.Users.EntityFrameworkCore
{
    /// <summary>
    /// The user repository over the DbContext of the module that maps JalrizoUser.
    /// </summary>
    public class EfCoreJalrizoUserRepository<TDbContext> : EfCoreRepository<TDbContext, JalrizoUser, Guid>, IJalrizoUserRepository
        where TDbContext : IEfCoreDbContext
    {
        public EfCoreJalrizoUserRepository(IDbContextProvider<TDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }
    }

    [DependsOn(typeof(AbpEntityFrameworkCoreModule))]
    public class HdAbpExtensionsUsersEntityFrameworkCoreModule : AbpModule
    {
    }
}
