/*
 * Removes product data for the current vendor. It deletes the file st{Id}.db from local
 * application data, then drops the ProductDb table on the product database connection if that
 * table is present. Each outcome is logged as a warning, and a missing file or table is not an
 * error, so the migration completes and is recorded.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.LocalDb.DBMigration.Helpers;
using JaltaLio.Mobile.LocalDb.DBMigration.OldModels;
using JaltaLio.Mobile.LocalDb.Models;
using SQLite;

namespace JaltaLio.Mobile.LocalDb.DBMigration.Migrations;

using static Environment;

[MigrationVersion("20240912_12_DbCleanup")]
public class DbCleanup : IMigration
{
	private readonly IUserContext _userContext;
	private readonly ILogger _logger;

	public DbCleanup(IUserContext userContext, ILogger logger)
	{
		_userContext = userContext;
		_logger = logger;
	}

	public DbType DbType => DbType.ProductByVendor;
	
	public async Task Up(SQLiteAsyncConnection connection)
	{
		// With vendor Id 42, the file name is "st42.db".
		var fileName = $"st{_userContext.Vendor.Id}.db";
		var dbFile = Path.Combine(GetFolderPath(SpecialFolder.LocalApplicationData), fileName);

		if (File.Exists(dbFile))
		{
			_logger.LogWarning(fileName + " deleted");
			File.Delete(dbFile);
		}
		else
		{
			_logger.LogWarning(fileName + " not exists");
		}

		if (!await connection.IsTableExists("ProductDb"))
		{
			_logger.LogWarning("Table ProductDb not exists");
			return;
		}

		await connection.DropTableAsync<ProductDb>();

		_logger.LogWarning("Table ProductDb deleted");
	}
}
