/*
 * Stores migration names as rows in the SystemMigration database and checks whether a given name
 * has been recorded.
 */
using JaltaLio.Mobile.LocalDb.Models;

namespace JaltaLio.Mobile.LocalDb.Core.Ds;

public class SystemMigrationsDataService : BaseDataService
{
    public SystemMigrationsDataService() : base(new DbParam { DbType = DbType.SystemMigration })
    {
    }
        
    public Task<List<SystemMigration>> GetAllAsync() => Rep.GetAll<SystemMigration>();

    /// <summary>
    /// True only when exactly one row matches; zero matching rows or duplicate rows give false.
    /// </summary>
    public async Task<bool> IsMigrationExist(string migrationName) =>
        await Rep.CountAsyncWithPredicate<SystemMigration>(m => m.VersionName == migrationName) == 1;

    public Task SaveMigration(string migrationName) =>
        Rep.Save(new SystemMigration
        {
            VersionName = migrationName
        });
}
