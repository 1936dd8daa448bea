/*
 * Adds a LocationType TEXT column to SessionEntity when that table exists, running the script one
 * statement at a time.
 */
using JaltaLio.Mobile.LocalDb.Models;
using SQLite;
using System;
using System.Threading.Tasks;
using JaltaLio.Mobile.LocalDb.DBMigration.Helpers;

namespace JaltaLio.Mobile.LocalDb.DBMigration.Migrations;

[MigrationVersion("20220825_3_AddLocationTypeColumn")]
class AddLocationTypeColumn : IMigration
{
	public DbType DbType => DbType.Session;

	public async Task Up(SQLiteAsyncConnection connection)
	{
		if (!await connection.IsTableExists("SessionEntity")) return;

		var sql = @"
	PRAGMA foreign_keys=off;
	ALTER TABLE SessionEntity ADD COLUMN LocationType TEXT;
	PRAGMA foreign_keys=on;";

		// RemoveEmptyEntries drops the empty piece after the last ';'. The whitespace check also
		// skips any piece that holds only line breaks or tabs.
		foreach (var statement in sql.Split(';', StringSplitOptions.RemoveEmptyEntries))
		{
			if (string.IsNullOrWhiteSpace(statement)) continue;
			await connection.ExecuteAsync(statement);
		}
	}
}
