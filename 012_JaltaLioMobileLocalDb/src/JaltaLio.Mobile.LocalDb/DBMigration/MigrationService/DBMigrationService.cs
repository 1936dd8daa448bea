/*
 * Brings the local SQLite databases up to date by running each IMigration that has not yet been
 * recorded as applied. Applied versions are stored through SystemMigrationsDataService, which must
 * be initialised first. A legacy database at version 1 is reconciled before anything runs. Pending
 * migrations run in version-string order, each on a connection opened once per DbType, and each
 * success is recorded right after it runs. The first failure stops the run and deletes the session
 * database files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.LocalDb.Core.Ds;
using JaltaLio.Mobile.LocalDb.DBMigration.Helpers;
using JaltaLio.Mobile.LocalDb.DBMigration.Migrations;
using JaltaLio.Mobile.LocalDb.Models;
using SQLite;
using Microsoft.Extensions.Logging;
using JaltaLio.Mobile.Application.Core.Constants;

namespace JaltaLio.Mobile.LocalDb.DBMigration.MigrationService;

public class DBMigrationService : IApplicationDbMigrationService
{
	private readonly IMigration[] _migrations;
	private readonly IUserContext _userContext;
	private readonly ILogger _logger;
	private readonly SystemMigrationsDataService _systemMigrationDataService;

	public DBMigrationService(IMigration[] migrations, IUserContext userContext, ILogger logger)
	{
		_migrations = migrations;
		_userContext = userContext;
		_logger = logger;
		_systemMigrationDataService = new SystemMigrationsDataService();
	}

	public async Task MigrateDatabaseIfNecessary()
	{
		await _systemMigrationDataService.Init();

		await TrySynchronizeOldDBMigration();

		var connections = new Dictionary<DbType, SQLiteAsyncConnection>();
		// Migrations are ordered by the version string, so the date prefix decides the order:
		// "20220825_9_MigrateSessionTags" runs before "20240723_10_MigrateProducts". A repeated
		// version makes Add throw.
		var orderedMigrations = new SortedList<string, IMigration>();

		foreach (var migration in _migrations)
		{
			var version = GetMigrationVersion(migration);

			if (!await IsMigrationApplied(version))
			{
				orderedMigrations.Add(version, migration);
			}
		}

		foreach (var tuple in orderedMigrations)
		{
			var migration = tuple.Value;
			// One connection per DbType is opened on first use and reused after that. Its path
			// uses the current vendor's Id.
			if (!connections.ContainsKey(migration.DbType))
			{
				var dbPath = DbUtils.GetDbPath(new DbParam { DbType = migration.DbType, Id = _userContext.Vendor.Id });
				var connection = new SQLiteAsyncConnection(dbPath, true);
				connections.Add(migration.DbType, connection);
			}

			try
			{
				await migration.Up(connections[migration.DbType]);
				// A migration is recorded only after Up completes, so a failed migration stays
				// pending for the next call.
				await ApplyMigration(tuple.Key);
			}
			catch (Exception ex)
			{
				// Any failure, whether in Up or while recording, ends the run without rethrowing.
				// Later migrations are skipped, and the session database and session.body.db are
				// deleted.
				_logger.LogError(LoggingMessages.Error.csLocalDBMigrationFailedWitError, ex);
				var path = DbUtils.GetDbPath(new DbParam { DbType = DbType.Session });
				DeleteFileIfExists(path);
				var path2 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "session.body.db");

				DeleteFileIfExists(path2);
				return;
			}
		}
	}

	private string GetMigrationVersion(IMigration migration)
	{
		return migration
			.GetType()
			.GetCustomAttributes(typeof(MigrationVersionAttribute), false)
			.Cast<MigrationVersionAttribute>().First().Version;
	}

	private async Task TrySynchronizeOldDBMigration()
	{
		var systemDataService = new SystemDataService();
		
		// A version 1 database is treated as already having the nine listed migrations, so they
		// are recorded without running Up. Resetting the version to 0 makes this happen only once.
		if (await systemDataService.GetDatabaseVersion() == 1)
		{
			var ws = new List<Type>
			{
				typeof(AddItemsCountColumn),
				typeof(AddLocationIdColumn),
				typeof(AddLocationTypeColumn),
				typeof(AddScanModeColumn),
				typeof(AddScanSubModeColumn),
				typeof(AddTagsColumn),
				typeof(AddTagsCountColumn),
				typeof(AddVendorColumn),
				typeof(MigrateSessionTags),
			};

			foreach (var w in ws)
			{
				var version = w.GetCustomAttributes(typeof(MigrationVersionAttribute), false)
					.Cast<MigrationVersionAttribute>().First().Version;

				if (!await IsMigrationApplied(version))
				{
					await _systemMigrationDataService.SaveMigration(version);
				}
			}

			await systemDataService.SetDatabaseToVersion(0);
		}
	}

	private Task ApplyMigration(string version)
	{
		return _systemMigrationDataService.SaveMigration(version);
	}

	private Task<bool> IsMigrationApplied(string version)
	{
		return _systemMigrationDataService.IsMigrationExist(version);
	}

	private void DeleteFileIfExists(string dbFile)
	{
		if (File.Exists(dbFile))
		{
			File.Delete(dbFile);
			_logger.LogInformation(LoggingMessages.Information.csDeletedCorruptedDBFile, dbFile);
		}
	}
}
