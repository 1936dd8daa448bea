/*
 * Adds a LocationId INTEGER column to SessionEntity, skipping databases that lack that table.
 */
using JaltaLio.Mobile.LocalDb.Models;
using SQLite;
using System.Threading.Tasks;
using JaltaLio.Mobile.LocalDb.DBMigration.Helpers;

namespace JaltaLio.Mobile.LocalDb.DBMigration.Migrations;

[MigrationVersion("20220825_2_AddLocationIdColumn")]
class AddLocationIdColumn : IMigration
{
	public DbType DbType => DbType.Session;

	public async Task Up(SQLiteAsyncConnection connection)
	{
		if (!await connection.IsTableExists("SessionEntity")) return;

		await connection.ExecuteAsync("PRAGMA foreign_keys=off;");
		// SQLite rejects this ALTER if the column already exists, and the exception reaches the
		// caller.
		await connection.ExecuteAsync("ALTER TABLE SessionEntity ADD COLUMN LocationId INTEGER;");
		await connection.ExecuteAsync("PRAGMA foreign_keys=on;");
	}
}
