// Stand-in for the maker's package Jalrinix.AbpExtensions.EntityFrameworkCore (not served here): the
// module and the bulk registration of a module's own repositories.
using System;
using System.Linq;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;

namespace Jalrinix.AbpExtensions.EntityFrameworkCore
{
    [DependsOn(typeof(AbpEntityFrameworkCoreModule))]
    public class HdAbpExtensionsEntityFrameworkCoreModule : AbpModule
    {
    }

    public static class AbpDbContextRegistrationOptionsExtensions
    {
        /// <summary>
        /// Registers each repository class of TEfCoreModule's assembly for the repository interfaces of
        /// TDomainModule's assembly that it implements, and for IRepository of its entity.
        /// </summary>
        public static AbpDbContextRegistrationOptions AddCustomRepositories<TDbContext, TDomainModule, TEfCoreModule>(this AbpDbContextRegistrationOptions options)
            where TDbContext : IEfCoreDbContext
            where TDomainModule : AbpModule
            where TEfCoreModule : AbpModule
        {
            var domainAssembly = typeof(TDomainModule).Assembly;
            foreach (var repositoryType in typeof(TEfCoreModule).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition))
            {
                var repositoryInterfaces = repositoryType.GetInterfaces().Where(IsRepositoryInterface).ToList();
                if (!repositoryInterfaces.Any(i => i.Assembly == domainAssembly))
                {
                    continue;
                }

                foreach (var repositoryInterface in repositoryInterfaces)
                {
                    options.AddRepository(repositoryInterface, repositoryType);
                }
            }

            return options;
        }

        /// <summary>
        /// Registers one repository class for one repository interface.
        /// </summary>
        public static AbpDbContextRegistrationOptions AddCustomRepositorie<TInterface, TImplementation>(this AbpDbContextRegistrationOptions options)
            where TImplementation : TInterface
        {
            options.AddRepository(typeof(TInterface), typeof(TImplementation));
            return options;
        }

        private static bool IsRepositoryInterface(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IRepository<>)
                   || type.GetInterfaces().Any(IsRepositoryInterface);
        }
    }
}
