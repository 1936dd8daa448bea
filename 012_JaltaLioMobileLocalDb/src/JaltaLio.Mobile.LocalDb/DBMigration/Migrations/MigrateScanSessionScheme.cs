/*
 * Copies scan sessions from the legacy file session.db into the ScannedSessionEntity and
 * ScannedTagEntity tables. Each old session becomes one new row, its tags become one row per EPC
 * linked by the new Id, and the tag count is written back. Afterwards the old rows and file are
 * removed. If session.db is missing, the method only logs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using JaltaLio.Common;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.LocalDb.Core.Domain;
using JaltaLio.Mobile.LocalDb.DBMigration.Helpers;
using JaltaLio.Mobile.LocalDb.DBMigration.OldModels;
using JaltaLio.Mobile.LocalDb.Models;
using SQLite;
using Microsoft.Extensions.Logging;

namespace JaltaLio.Mobile.LocalDb.DBMigration.Migrations;

using static Environment;

[MigrationVersion("20240723_11_MigrateScanSessionScheme")]
public class MigrateScanSessionScheme : IMigration
{
	private readonly TagParser _tagParcer;
	private readonly ILogger _logger;

	public MigrateScanSessionScheme(TagParser tagParcer, ILogger logger)
	{
		_tagParcer = tagParcer;
		_logger = logger;
	}

	public DbType DbType => DbType.Session;

	public async Task Up(SQLiteAsyncConnection connection)
	{
		string oldDbPath = Path.Combine(GetFolderPath(SpecialFolder.LocalApplicationData), "session.db");

		if (!File.Exists(oldDbPath))
		{
			_logger.LogInformation(LoggingMessages.Information.csNoOldScanSessionsFound);
			return;
		}

		var sqlOldDbPathConnection = new SQLiteAsyncConnection(oldDbPath, true);

		var oldSessions = await sqlOldDbPathConnection.Table<SessionEntity>().ToListAsync();

		foreach (var oldSession in oldSessions)
		{
			// Name maps to Comment. An auto session gets a default EndTime instead of its stored
			// one.
			var newScanSessionEntity = new ScannedSessionEntity
			{
				Comment = oldSession.Name,
				VendorId = oldSession.VendorId,
				LocationType = oldSession.LocationType,
				LocationId = oldSession.LocationId,
				StartTime = oldSession.StarTime,
				EndTime = oldSession.IsAuto ? default : oldSession.EndTime,
			};

			// The table is created if it is missing, and this is checked on every pass.
			await connection.CreateTableAsync<ScannedSessionEntity>();
			await connection.InsertAsync(newScanSessionEntity);

			// The Id is read after InsertAsync has stored it on the entity, so the insert must
			// come first.
			var count = await MigrateEPCs(oldSession, newScanSessionEntity.Id, connection);

			newScanSessionEntity.TagsCount = count;

			await connection.UpdateAsync(newScanSessionEntity);
		}

		// Old data is removed only after every session is copied, so a failure inside the loop
		// leaves session.db in place.
		await sqlOldDbPathConnection.DeleteAllAsync<SessionEntity>();
		File.Delete(oldDbPath);
	}

	private async Task<int> MigrateEPCs(SessionEntity oldSession, int migratedSessionId, SQLiteAsyncConnection connection)
	{
		// Tags holds a JSON array of EPC strings, and TagParser splits each one into a key, serial
		// number and value. For example, ["E1","E2"] gives two tag rows and a TagsCount of 2.
		var tags = JsonConvert.DeserializeObject<List<string>>(oldSession.Tags).Select(epc => _tagParcer.Parse(epc)).ToList();

		var tagEntities = tags.Select(tag => new ScannedTagEntity
		{
			Key = tag.Key,
			SerialNumber = tag.SerialNumber,
			EPC = tag.Value,
			SessionId = migratedSessionId
		}).ToList();

		await connection.CreateTableAsync<ScannedTagEntity>();
		await connection.InsertAllAsync(tagEntities, runInTransaction: true);

		return tagEntities.Count;
	}
}
