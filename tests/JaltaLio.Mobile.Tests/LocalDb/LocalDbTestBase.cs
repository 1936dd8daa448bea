/*
 * Gives each local-DB test its own temp data folder and a Prism DryIoc container set up by
 * LocalDBModule. The folder is reached through the JALTALIO_DATA and XDG_DATA_HOME environment
 * variables, so the tests in this collection do not run in parallel. Dispose restores both
 * variables, clears the connection pools, and deletes the folder.
 */
using System;
using System.IO;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Models.Users;
using JaltaLio.Mobile.LocalDb;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using NSubstitute;
using Prism.DryIoc;
using Prism.Ioc;
using SQLite;
using Xunit;

namespace JaltaLio.Mobile.Tests.LocalDb
{
    // The local DB folder comes from a process-wide variable, so these tests run on their own.
    [CollectionDefinition(nameof(LocalDbCollection), DisableParallelization = true)]
    public class LocalDbCollection
    {
    }

    // Each test gets a fresh data folder ($JALTALIO_DATA) and a container set up by LocalDBModule.
    [Collection(nameof(LocalDbCollection))]
    public abstract class LocalDbTestBase : IDisposable
    {
        /// <summary>
        /// Used both in the vendor database file name (vendor4242.db) and as the substitute user
        /// context's vendor id.
        /// </summary>
        protected const int VendorId = 4242;
        /// <summary>
        /// Previous values, kept so that Dispose can put them back for later tests in the process.
        /// </summary>
        private readonly string _previousData = Environment.GetEnvironmentVariable("JALTALIO_DATA");
        private readonly string _previousXdg = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        /// <summary>
        /// A new GUID per test instance keeps each test's files apart.
        /// </summary>
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "jaltalio-localdb-" + Guid.NewGuid().ToString("N"));
        protected readonly DryIocContainerExtension Container = new DryIocContainerExtension();

        protected LocalDbTestBase()
        {
            Environment.SetEnvironmentVariable("JALTALIO_DATA", Folder);
            // the legacy migrations look for old files in LocalApplicationData: keep that in the test folder too
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(Folder, "legacy")).FullName);
            // The module's registrations are made first. The instances below provide the user
            // context, preferences and logger.
            new LocalDBModule().RegisterTypes(Container);
            var userContext = Substitute.For<IUserContext>();
            userContext.Vendor.Returns(new VendorModel { Id = VendorId });
            Container.RegisterInstance(userContext);
            Container.RegisterInstance(Substitute.For<IApplicationPreferences>());
            Container.RegisterInstance<ILogger>(NullLogger.Instance);
        }

        /// <summary>
        /// The vendor database file inside the test folder, named after VendorId.
        /// </summary>
        protected string VendorDbPath => Path.Combine(Folder, $"vendor{VendorId}.db");

        /// <summary>
        /// Opens a separate Microsoft.Data.Sqlite connection for one query and returns its first
        /// value as a long.
        /// </summary>
        protected static long Scalar(string path, string sql)
        {
            using var connection = new SqliteConnection($"Data Source={path}");
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = sql;
            return Convert.ToInt64(command.ExecuteScalar());
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("JALTALIO_DATA", _previousData);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _previousXdg);
            // Both pools are cleared so that no pooled connection keeps the database files in use
            // during the delete.
            SqliteConnection.ClearAllPools();
            SQLiteAsyncConnection.ResetPool();
            // A failed delete of the temp folder is ignored.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
