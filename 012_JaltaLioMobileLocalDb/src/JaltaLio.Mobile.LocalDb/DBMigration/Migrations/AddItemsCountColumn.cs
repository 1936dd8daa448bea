/*
 * Adds an ItemsCount INTEGER column to SessionEntity in the session database, and does nothing
 * when that table is absent.
 */
using JaltaLio.Mobile.LocalDb.Models;
using SQLite;
using System.Threading.Tasks;
using JaltaLio.Mobile.LocalDb.DBMigration.Helpers;

namespace JaltaLio.Mobile.LocalDb.DBMigration.Migrations;

[MigrationVersion("20220825_1_AddItemsCountColumn")]
class AddItemsCountColumn : IMigration
{
	public DbType DbType => DbType.Session;

	public async Task Up(SQLiteAsyncConnection connection)
	{
		if (!await connection.IsTableExists("SessionEntity")) return;

		var sql = @"
	PRAGMA foreign_keys=off;
	ALTER TABLE SessionEntity ADD COLUMN ItemsCount INTEGER;
	PRAGMA foreign_keys=on;";

		foreach (var statement in sql.Split(';'))
			if (!string.IsNullOrWhiteSpace(statement))
				await connection.ExecuteAsync(statement);
	}
}
