/*
 * Adds a TagsCount INTEGER column to SessionEntity when that table exists.
 */
using JaltaLio.Mobile.LocalDb.Models;
using SQLite;
using System.Threading.Tasks;
using JaltaLio.Mobile.LocalDb.DBMigration.Helpers;

namespace JaltaLio.Mobile.LocalDb.DBMigration.Migrations;

[MigrationVersion("20220825_7_AddTagsCountColumn")]
class AddTagsCountColumn : IMigration
{
	public DbType DbType => DbType.Session;

	public async Task Up(SQLiteAsyncConnection connection)
	{
		if (!await connection.IsTableExists("SessionEntity")) return;

		// Foreign key checks are turned off for the ALTER and turned back on only after it
		// succeeds.
		await connection.ExecuteAsync("PRAGMA foreign_keys=off;");
		var sql = @"
	ALTER TABLE SessionEntity ADD COLUMN TagsCount INTEGER;";

		await connection.ExecuteAsync(sql);
		await connection.ExecuteAsync("PRAGMA foreign_keys=on;");
	}
}
