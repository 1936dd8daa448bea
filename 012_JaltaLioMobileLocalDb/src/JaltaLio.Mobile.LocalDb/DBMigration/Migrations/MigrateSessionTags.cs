/*
 * Folds the per-session identifier lists from session.body.db into the Tags column of each
 * SessionEntity row. It also sets ItemsCount, the vendor and, when the user context has one, the
 * location. Body rows are deleted once every session is updated. Nothing runs when SessionEntity
 * is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.LocalDb.DBMigration.Helpers;
using JaltaLio.Mobile.LocalDb.DBMigration.OldModels;
using JaltaLio.Mobile.LocalDb.Models;
using SQLite;

namespace JaltaLio.Mobile.LocalDb.DBMigration.Migrations;

using static Environment;

[MigrationVersion("20220825_9_MigrateSessionTags")]
public class MigrateSessionTags : IMigration
{
	private readonly IUserContext _userContext;

	public MigrateSessionTags(IUserContext userContext)
	{
		_userContext = userContext;
	}

	public DbType DbType => DbType.Session;

	public async Task Up(SQLiteAsyncConnection connection)
	{
		if (!await connection.IsTableExists("SessionEntity")) return;

		var dbPath = Path.Combine(GetFolderPath(SpecialFolder.LocalApplicationData), "session.body.db");
		var sqlConn2 = new SQLiteAsyncConnection(dbPath, storeDateTimeAsTicks: true);

		var allSessions = await connection.Table<SessionEntity>().ToListAsync();
		var allSessionBodyItems = await sqlConn2.Table<SessionBodyEntity>().ToListAsync();

		try
		{
			foreach (var session in allSessions)
			{
				// Identifiers is a JSON string array, and a session's body items are flattened in
				// order. For example, ["a","b"] and ["c"] become Tags ["a","b","c"] with
				// ItemsCount 3.
				var epcs = allSessionBodyItems
					.Where(i => i.SessionId == session.Id)
					.ToList()
					.SelectMany(i => JsonConvert.DeserializeObject<List<string>>(i.Identifiers)).ToList();

				session.Tags = JsonConvert.SerializeObject(epcs);
				session.ItemsCount = epcs.Count;
				session.VendorId = _userContext.Vendor.Id;

				if (_userContext.Location != null)
				{
					session.LocationId = _userContext.Location.Id;
					session.LocationType = _userContext.Location.Type;
				}

				await connection.UpdateAsync(session);
			}

			await sqlConn2.DeleteAllAsync<SessionBodyEntity>();
		}
		catch (Exception)
		{
			// Both connections are closed before the exception is rethrown. The migration service
			// then deletes session.body.db.
			await connection.CloseAsync();
			await sqlConn2.CloseAsync();

			throw;
		}
	}
}
