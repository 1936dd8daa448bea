/*
 * Clears cached products for the current vendor when ProductDb exists. The vendor's last product
 * sync date is reset to DateTime.MinValue, and every ProductDb row is deleted.
 */
using System;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.LocalDb.DBMigration.Helpers;
using JaltaLio.Mobile.LocalDb.DBMigration.OldModels;
using JaltaLio.Mobile.LocalDb.Models;
using SQLite;

namespace JaltaLio.Mobile.LocalDb.DBMigration.Migrations;

[MigrationVersion("20240723_10_MigrateProducts")]
public class MigrateProducts : IMigration
{
	private readonly IUserContext _userContext;
	private readonly IApplicationPreferences _applicationPreferences;

	public MigrateProducts(IUserContext userContext, IApplicationPreferences applicationPreferences)
	{
		_userContext = userContext;
		_applicationPreferences = applicationPreferences;
	}

	public DbType DbType => DbType.ProductByVendor;

	public async Task Up(SQLiteAsyncConnection connection)
	{
		if (!await connection.IsTableExists("ProductDb")) return;

		// The reset comes before the delete, so even if the delete throws, the stored sync date is
		// already earlier than any real date.
		_applicationPreferences.SetProductsLastSyncDateByVendor(_userContext.Vendor.Id, DateTime.MinValue);
		await connection.DeleteAllAsync<ProductDb>();
	}
}
