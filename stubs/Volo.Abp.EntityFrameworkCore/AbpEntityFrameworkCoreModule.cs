// Stand-in for the package Volo.Abp.EntityFrameworkCore (not served here): the module, the host's
// provider choice and the registration of a DbContext with its repositories.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.Modularity;

namespace Volo.Abp.EntityFrameworkCore
{
    public class AbpEntityFrameworkCoreModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            // This stub's provider resolves the context registered for the current DI scope, with
            // no unit of work, whereas ABP's own module registers a provider that takes the
            // context from the current unit of work.
            context.Services.AddTransient(typeof(IDbContextProvider<>), typeof(DbContextProvider<>));
        }
    }

    /// <summary>
    /// What the host sets for every DbContext: the database provider, through Configure.
    /// </summary>
    public class AbpDbContextOptions
    {
        internal List<Action<AbpDbContextConfigurationContext>> ConfigureActions { get; } = new();

        public void Configure(Action<AbpDbContextConfigurationContext> action)
        {
            ConfigureActions.Add(action);
        }
    }

    /// <summary>
    /// Handed to the host's Configure action: the context's connection string and its options builder.
    /// </summary>
    public class AbpDbContextConfigurationContext
    {
        public string ConnectionString { get; }

        public DbContextOptionsBuilder DbContextOptions { get; }

        public AbpDbContextConfigurationContext(string connectionString, DbContextOptionsBuilder dbContextOptions)
        {
            ConnectionString = connectionString;
            DbContextOptions = dbContextOptions;
        }
    }

    /// <summary>
    /// Handed to the AddAbpDbContext action: which repositories to register for the context.
    /// </summary>
    public class AbpDbContextRegistrationOptions
    {
        private readonly IServiceCollection _services;

        internal bool RegisterDefaultRepositories { get; private set; }

        internal bool IncludeAllEntitiesForDefaultRepositories { get; private set; }

        public AbpDbContextRegistrationOptions(IServiceCollection services)
        {
            _services = services;
        }

        /// <summary>
        /// Registers IRepository&lt;TEntity, TKey&gt; for the context's aggregate roots, or for all its
        /// entities when includeAllEntities is true; a repository registered otherwise is kept.
        /// </summary>
        public AbpDbContextRegistrationOptions AddDefaultRepositories(bool includeAllEntities = false)
        {
            RegisterDefaultRepositories = true;
            IncludeAllEntitiesForDefaultRepositories = includeAllEntities;
            return this;
        }

        /// <summary>
        /// Registers the repository class as the service, with its public settable service
        /// properties set from the container.
        /// </summary>
        public void AddRepository(Type serviceType, Type implementationType, bool replace = true)
        {
            var descriptor = ServiceDescriptor.Transient(serviceType, serviceProvider =>
            {
                var repository = ActivatorUtilities.CreateInstance(serviceProvider, implementationType);
                foreach (var property in implementationType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                             .Where(p => p.SetMethod != null && p.SetMethod.IsPublic && p.GetIndexParameters().Length == 0))
                {
                    var service = serviceProvider.GetService(property.PropertyType);
                    if (service != null)
                    {
                        property.SetValue(repository, service);
                    }
                }

                return repository;
            });
            if (replace)
            {
                _services.Replace(descriptor);
            }
            else
            {
                _services.TryAdd(descriptor);
            }
        }
    }

    public static class AbpEfCoreServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the context (one per DI scope, its context interfaces resolving to the same
        /// instance) with the provider the host chose in AbpDbContextOptions and the connection
        /// string named by [ConnectionStringName], else "Default"; then its repositories.
        /// </summary>
        public static IServiceCollection AddAbpDbContext<TDbContext>(this IServiceCollection services, Action<AbpDbContextRegistrationOptions> optionsBuilder = null)
            where TDbContext : DbContext, IEfCoreDbContext
        {
            services.AddDbContext<TDbContext>((serviceProvider, builder) =>
            {
                var configuration = serviceProvider.GetRequiredService<IConfiguration>();
                var connectionString = configuration.GetConnectionString(typeof(TDbContext).GetCustomAttribute<ConnectionStringNameAttribute>()?.Name ?? "Default");
                if (connectionString.IsNullOrEmpty())
                {
                    connectionString = configuration.GetConnectionString("Default");
                }

                var context = new AbpDbContextConfigurationContext(connectionString, builder);
                foreach (var action in serviceProvider.GetRequiredService<IOptions<AbpDbContextOptions>>().Value.ConfigureActions)
                {
                    action(context);
                }
            });

            foreach (var contextInterface in typeof(TDbContext).GetInterfaces()
                         .Where(i => i != typeof(IEfCoreDbContext) && typeof(IEfCoreDbContext).IsAssignableFrom(i)))
            {
                services.AddScoped(contextInterface, serviceProvider => serviceProvider.GetRequiredService<TDbContext>());
            }

            var options = new AbpDbContextRegistrationOptions(services);
            optionsBuilder?.Invoke(options);
            if (options.RegisterDefaultRepositories)
            {
                AddDefaultRepositories(options, typeof(TDbContext), options.IncludeAllEntitiesForDefaultRepositories);
            }

            return services;
        }

        private static void AddDefaultRepositories(AbpDbContextRegistrationOptions options, Type dbContextType, bool includeAllEntities)
        {
            var entityTypes = dbContextType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>))
                .Select(p => p.PropertyType.GenericTypeArguments[0])
                .Where(t => typeof(IEntity).IsAssignableFrom(t) && (includeAllEntities || FindGenericBase(t, typeof(AggregateRoot<>)) != null))
                .Distinct();
            foreach (var entityType in entityTypes)
            {
                var keyType = FindGenericBase(entityType, typeof(Entity<>))?.GenericTypeArguments[0];
                if (keyType == null)
                {
                    options.AddRepository(typeof(IRepository<>).MakeGenericType(entityType), typeof(EfCoreRepository<,>).MakeGenericType(dbContextType, entityType), false);
                    continue;
                }

                // Only IRepository with and without a key are registered here, whereas ABP also
                // registers the read-only and basic repository interfaces for each entity.
                var repositoryType = typeof(EfCoreRepository<,,>).MakeGenericType(dbContextType, entityType, keyType);
                options.AddRepository(typeof(IRepository<>).MakeGenericType(entityType), repositoryType, false);
                options.AddRepository(typeof(IRepository<,>).MakeGenericType(entityType, keyType), repositoryType, false);
            }
        }

        private static Type FindGenericBase(Type type, Type genericTypeDefinition)
        {
            for (var current = type; current != null; current = current.BaseType)
            {
                if (current.IsGenericType && current.GetGenericTypeDefinition() == genericTypeDefinition)
                {
                    return current;
                }
            }

            return null;
        }
    }
}
