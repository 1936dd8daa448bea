/*
 * Adds IsTableExists, which looks in sqlite_master for a table with the given name, passed as a
 * bound parameter. It returns true when any row comes back.
 */
using System.Linq;
using System.Threading.Tasks;
using SQLite;

namespace JaltaLio.Mobile.LocalDb.DBMigration.Helpers;

public static class SQLiteAsyncConnectionExtensions
{
	public static async Task<bool> IsTableExists(this SQLiteAsyncConnection sqlConn, string tableName)
	{
		var query = "SELECT name FROM sqlite_master WHERE type='table' AND name=?;";
		var result = await sqlConn.QueryAsync<int>(query, tableName);

		return result.Any();
	}
}
