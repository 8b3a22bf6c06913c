/*
 * Fills a newly recreated PostgreSQL database with one device category, one supplier and three
 * devices, then queries devices by text and prints each match. DeviceManagementExampleModule moves
 * the data layer to Npgsql. Main initializes the application, writes in one DI scope, reads in a
 * second, and shuts the application down at the end. Each run drops the database first, so no data
 * survives from an earlier run.
 */
using System;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.Devices;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Jalrinix.DeviceManagement.Suppliers;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;

namespace Jalrinix.DeviceManagement.Example
{
    /// <summary>
    /// The example host: the device management module on PostgreSQL.
    /// </summary>
    [DependsOn(typeof(DeviceManagementEntityFrameworkCoreModule))]
    public class DeviceManagementExampleModule : AbpModule
    {
        /// <summary>
        /// Runs before the ConfigureServices stage, so the switch is set before Npgsql is used.
        /// </summary>
        public override void PreConfigureServices(ServiceConfigurationContext context)
        {
            // Npgsql's legacy timestamp mode maps DateTime to timestamp without time zone and
            // accepts non-UTC values. It has to be set before Npgsql reads the switch.
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
        }

        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            // Every ABP DbContext in the application uses Npgsql, with the connection string ABP
            // resolves for it.
            Configure<AbpDbContextOptions>(options => options.Configure(c => c.DbContextOptions.UseNpgsql(c.ConnectionString)));
        }
    }

    public static class Program
    {
        public static async Task Main()
        {
            // Configuration files are looked up in the program's output directory, not in the
            // working directory.
            using var application = await AbpApplicationFactory.CreateAsync<DeviceManagementExampleModule>(options =>
                options.Configuration.BasePath = AppContext.BaseDirectory);
            await application.InitializeAsync();

            using (var scope = application.ServiceProvider.CreateScope())
            {
                var dbContext = scope.ServiceProvider.GetRequiredService<DeviceManagementDbContext>();
                // The drop runs before the create, so EnsureCreatedAsync always builds a schema
                // that matches the current model; no migrations are used.
                await dbContext.Database.EnsureDeletedAsync();
                await dbContext.Database.EnsureCreatedAsync();

                // autoSave: true stores the row at once, so category.Id and supplier.Id exist
                // before the devices refer to them.
                var category = await scope.ServiceProvider.GetRequiredService<ICategoryRepository>()
                    .InsertAsync(new DeviceCategory { Name = "Pumps", Icon = "pump" }, autoSave: true);
                var supplier = await scope.ServiceProvider.GetRequiredService<ISupplierRepository>()
                    .InsertAsync(new Supplier { Name = "Hydro Works", City = "Lyon" }, autoSave: true);
                var devices = scope.ServiceProvider.GetRequiredService<IDeviceRepository>();
                foreach (var (name, code) in new[] { ("Feed pump", "P-001"), ("Cooling pump", "P-002"), ("Air compressor", "C-001") })
                {
                    await devices.InsertAsync(new Device { Name = name, Code = code, CategoryId = category.Id, SupplierId = supplier.Id }, autoSave: true);
                }
            }

            // A new scope gives a new DbContext with an empty change tracker, so the reads below
            // go to the database and do not return the entities tracked during seeding.
            using (var scope = application.ServiceProvider.CreateScope())
            {
                var devices = scope.ServiceProvider.GetRequiredService<IDeviceRepository>();
                // "turbine" appears in none of the seeded values.
                foreach (var filter in new[] { "pump", "turbine" })
                {
                    var found = await devices.GetListAsync(filterText: filter, includeDetails: true);
                    // The count runs as a separate query with the same filter.
                    Console.WriteLine($"Devices matching \"{filter}\": {await devices.GetCountAsync(filterText: filter)}");
                    foreach (var device in found)
                    {
                        // ?. prints empty text instead of throwing when a navigation was not
                        // loaded.
                        Console.WriteLine($"  {device.Code} {device.Name} - {device.Category?.Name}, {device.Supplier?.Name}");
                    }
                }
            }

            // Stops the modules before the using declaration disposes the application.
            await application.ShutdownAsync();
        }
    }
}
