/*
 * Drops TmpInventoryTagEntityModel from the product database when that table exists.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using JaltaLio.Mobile.LocalDb.DBMigration.Helpers;
using JaltaLio.Mobile.LocalDb.DBMigration.OldModels;
using JaltaLio.Mobile.LocalDb.Models;
using SQLite;

namespace JaltaLio.Mobile.LocalDb.DBMigration.Migrations;

[MigrationVersion("20241129_13_DeleteTmpInvTable")]
public class DeleteTmpInvTable : IMigration
{
	private readonly ILogger _logger;

	public DeleteTmpInvTable(ILogger logger)
	{
		_logger = logger;
	}

	public DbType DbType => DbType.ProductByVendor;

	public async Task Up(SQLiteAsyncConnection connection)
	{
		// A missing table is logged and the method returns normally, so the migration is still
		// recorded as applied.
		if (!await connection.IsTableExists("TmpInventoryTagEntityModel"))
		{
			_logger.LogWarning("Table TmpInventoryTagEntityModel not exists");
			return;
		}

		await connection.DropTableAsync<TmpInventoryTagEntityModel>();

		_logger.LogWarning("Table TmpInventoryTagEntityModel deleted");
	}
}
