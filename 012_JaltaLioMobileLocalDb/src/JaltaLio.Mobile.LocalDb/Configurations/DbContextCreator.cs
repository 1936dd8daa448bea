/*
 * Builds an Entity Framework context over a SQLite file whose path DbUtils.GetDbPath derives from
 * the DbParam. EF log output goes to an empty delegate, so it is dropped. Only
 * DbType.InventoryTags yields a context, an InventoryTagDbContext, and every other DbType value
 * throws NotImplementedException.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using JaltaLio.Mobile.LocalDb.EF.Context;
using JaltaLio.Mobile.LocalDb.Models;

namespace JaltaLio.Mobile.LocalDb.EF.Configurations
{
    internal class DbContextCreator : IDbContextCreator
    {
        public DbContext BuildDbContext(DbParam parameters)
        {
            const LogLevel minimumLogLevel = LogLevel.Error;
            var connectionString = DbUtils.GetDbPath(parameters);
            var builder = new DbContextOptionsBuilder().UseSqlite($"Filename={connectionString}");

            // The minimum level is Error, but the delegate ignores its message, so no EF log
            // output reaches any sink.
            builder = builder.LogTo(param => { }, // Do nothing
                minimumLogLevel); 

            var options = builder.Options;

            switch (parameters.DbType)
            {
                case DbType.InventoryTags:
                    return new InventoryTagDbContext(options);
                case DbType.Session:
                case DbType.ScanTags:
                case DbType.ProductByVendor:
                case DbType.SystemMigration:
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
