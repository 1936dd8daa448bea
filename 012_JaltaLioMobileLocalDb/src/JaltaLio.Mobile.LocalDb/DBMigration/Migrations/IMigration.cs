/*
 * A migration targets one database kind and applies its changes in Up on the given connection.
 */
using JaltaLio.Mobile.LocalDb.Models;

namespace JaltaLio.Mobile.LocalDb.DBMigration.Migrations;

public interface IMigration
{
    DbType DbType { get; }
    Task Up(SQLite.SQLiteAsyncConnection connection);
}
