/*
 * Prism module that puts the local database services in the container: one shared context creator,
 * a new InventoryTagsDataService and migration service on each resolve, and every concrete
 * IMigration class in this assembly, each registered under its class name. The module only
 * registers types and does no start-up work.
 */
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.LocalDb.DBMigration.MigrationService;
using JaltaLio.Mobile.LocalDb.DBMigration.Migrations;
using JaltaLio.Mobile.LocalDb.EF.Configurations;
using JaltaLio.Mobile.LocalDb.EF.Services;
using Prism.Ioc;
using Prism.Modularity;

namespace JaltaLio.Mobile.LocalDb;

public class LocalDBModule : IModule
{
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        containerRegistry.RegisterSingleton<IDbContextCreator, DbContextCreator>();
        // bound to the current vendor when built, so one per resolve
        containerRegistry.Register<InventoryTagsDataService>();
        containerRegistry.Register<IApplicationDbMigrationService, DBMigrationService>();

        // IMigration[] is resolved from the named registrations
        foreach (var migration in typeof(LocalDBModule).Assembly.GetTypes()
                     .Where(t => typeof(IMigration).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract))
        {
            // The filter above drops interfaces and abstract classes, since they can't be built;
            // each remaining class gets its own named entry.
            containerRegistry.Register(typeof(IMigration), migration, migration.Name);
        }
    }

    public void OnInitialized(IContainerProvider containerProvider)
    {
    }
}
