/*
 * Runs the sqlite-net version migrations through the registered IApplicationDbMigrationService
 * against a fresh data folder, then reads back what was recorded. The tests cover three cases: a
 * fresh database, an old scheme marked by user_version 1, and a migration that fails partway
 * through. RecordedAsync lists the recorded version names, which the assertions check by count,
 * order and prefix.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.LocalDb.Core.Ds;
using Prism.Ioc;
using SQLite;
using Xunit;

namespace JaltaLio.Mobile.Tests.LocalDb
{
    // The sqlite-net version migrations run by DBMigrationService, as LocalDBModule registers them.
    public class DbMigrationServiceTests : LocalDbTestBase
    {
        /// <summary>
        /// Opens its own system-migrations service, initialises it, and returns the recorded
        /// version names in stored order.
        /// </summary>
        private async Task<string[]> RecordedAsync()
        {
            var log = new SystemMigrationsDataService();
            await log.Init();
            return (await log.GetAllAsync()).Select(m => m.VersionName).ToArray();
        }

        [Fact]
        public async Task FreshDatabase_RecordsEveryMigrationOnceInVersionOrder()
        {
            await Container.Resolve<IApplicationDbMigrationService>().MigrateDatabaseIfNecessary();
            // A second run must add nothing: the count below stays 13.
            await Container.Resolve<IApplicationDbMigrationService>().MigrateDatabaseIfNecessary();

            var recorded = await RecordedAsync();
            Assert.Equal(13, recorded.Length);
            // Recorded order must equal the ordinal sort of the names, so names record in version
            // order.
            Assert.Equal(recorded.OrderBy(v => v, System.StringComparer.Ordinal), recorded);
            Assert.Equal("20241129_13_DeleteTmpInvTable", recorded.Last());
        }

        [Fact]
        public async Task OldSchemeAtVersion1_MarksTheFirstNineAsAppliedWithoutRunningThem()
        {
            // user_version 1 in system.db marks the old scheme. The vendor database gets the old
            // session and inventory tables.
            var system = new SQLiteAsyncConnection(Path.Combine(Folder, "system.db"));
            await system.ExecuteAsync("PRAGMA user_version = 1");
            var vendor = new SQLiteAsyncConnection(VendorDbPath);
            await vendor.ExecuteAsync("CREATE TABLE SessionEntity (Id INTEGER PRIMARY KEY, Name TEXT)");
            await vendor.ExecuteAsync("CREATE TABLE TmpInventoryTagEntityModel (Id INTEGER PRIMARY KEY)");

            await Container.Resolve<IApplicationDbMigrationService>().MigrateDatabaseIfNecessary();

            // run, 9 would have failed on the old session table (no session.body.db); 13 drops the old inventory table
            Assert.Equal(13, (await RecordedAsync()).Length);
            // The migration resets user_version to 0.
            Assert.Equal(0, await system.ExecuteScalarAsync<int>("PRAGMA user_version"));
            // Migration 13 leaves no old inventory table in sqlite_master.
            Assert.Equal(0, await vendor.ExecuteScalarAsync<int>(
                "SELECT COUNT(*) FROM sqlite_master WHERE name = 'TmpInventoryTagEntityModel'"));
        }

        [Fact]
        public async Task FailingMigration_StopsTheRunUnrecordedAndRunsAgainNextTime()
        {
            // The old session table plus a session.body.db without a SessionBodyEntity table make
            // migration 9 fail.
            var vendor = new SQLiteAsyncConnection(VendorDbPath);
            await vendor.ExecuteAsync("CREATE TABLE SessionEntity (Id INTEGER PRIMARY KEY, Name TEXT)");
            var legacy = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            // Checks that LocalApplicationData resolves inside the test folder through
            // XDG_DATA_HOME, so the body file is written where the migration looks.
            Assert.StartsWith(Folder, legacy);
            var body = new SQLiteAsyncConnection(Path.Combine(legacy, "session.body.db"));
            await body.ExecuteAsync("CREATE TABLE Other (Id INTEGER)"); // no SessionBodyEntity table: migration 9 fails
            await body.CloseAsync();

            await Container.Resolve<IApplicationDbMigrationService>().MigrateDatabaseIfNecessary();

            // Only versions 1 to 8 are recorded. The 11 characters compared cover "20220825_" plus
            // a single digit and underscore, for example "20220825_1_".
            Assert.Equal(Enumerable.Range(1, 8).Select(i => $"20220825_{i}_"), (await RecordedAsync()).Select(v => v.Substring(0, 11)));
            Assert.False(File.Exists(Path.Combine(legacy, "session.body.db"))); // dropped as corrupt

            // With the old session table gone, the rerun gets past migration 9 and records all 13.
            await vendor.ExecuteAsync("DROP TABLE SessionEntity");
            await Container.Resolve<IApplicationDbMigrationService>().MigrateDatabaseIfNecessary();
            Assert.Equal(13, (await RecordedAsync()).Length);
        }
    }
}
