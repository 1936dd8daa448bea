/*
 * Inventory tag repository on the InventoryTags database. It reads the newest ModifiedDate,
 * upserts tags keyed by Key and SerialNumber, deletes rows by Status and counts tags whose Key
 * matches a ProductEntity row, using raw SQL against fixed table names.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.LocalDb.EF.Configurations;
using JaltaLio.Mobile.LocalDb.EF.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using EFCore.BulkExtensions.Sqlite;
using JaltaLio.Mobile.LocalDb.Models;

namespace JaltaLio.Mobile.LocalDb.EF.Services
{
    public class InventoryTagsDataService : BaseRepository<InventoryTagEntity>
    {
        public InventoryTagsDataService(IUserContext userContext, IDbContextCreator dbContextCreator, ILogger logger)
            : base(userContext, dbContextCreator, logger, DbType.InventoryTags)
        {
        }

        public async Task<DateTime?> GetLastModifiedDate()
        {
            // On an empty table this returns null instead of calling MaxAsync.
            if (Items.Any())
            {
                var date = await Items.MaxAsync(i => i.ModifiedDate);
                return date;
            }

            return null;
        }

        public async Task MergeTags(List<InventoryTagEntity> list)
        {
            // Rows are matched on Key and SerialNumber, the unique index, so an existing pair is
            // updated and a new one inserted. Id is left out so the database assigns it, and
            // SetOutputIdentity false means the generated Ids are not copied back onto the list
            // items.
            var config = new BulkConfig
            {
                SetOutputIdentity = false,
                PropertiesToExclude = new List<string> {nameof(InventoryTagEntity.Id)},
                UpdateByProperties = new List<string>()
                    {nameof(InventoryTagEntity.Key), nameof(InventoryTagEntity.SerialNumber)}
            };

            await MergeList(list, config);
        }

        public async Task DeleteActiveTags()
        {
            Stopwatch watch = Stopwatch.StartNew();

            const string sqlStatement = "DELETE FROM {0} WHERE Status = {1} OR Status = {2}";
            // Format fills in literal values before ExecuteSql, giving "DELETE FROM
            // InventoryTagEntity WHERE Status = 1 OR Status = 2". The table name comes from nameof
            // and matches the Table attribute.
            var sqlStatementFormatted = string.Format(sqlStatement, nameof(InventoryTagEntity), 1, 2);

            await ExecuteSql(sqlStatementFormatted);
            watch.Stop();
        }

        public async Task<int> GetAbsentTagsCount()
        {
            // This counts tag rows with Status 2 whose Key appears among ProductEntity rows that
            // have IsDeleted 0 and Status 2. CountAsync wraps the raw query, so no rows are
            // loaded.
            const string filter = @"SELECT Key
from InventoryTagEntity AS IT
WHERE IT.Status = 2
AND IT.Key in
(select Key from ProductEntity AS P where P.IsDeleted = 0 AND P.Status = 2)";
            var result = await Items.FromSqlRaw(filter).CountAsync();

            return result;
        }

        public async Task<int> GetVerifiedTagsCount()
        {
            // This is the same query as GetAbsentTagsCount except that the tag Status is 1.
            const string filter = @"SELECT Key
from InventoryTagEntity AS IT
WHERE IT.Status = 1
AND IT.Key in
(select Key from ProductEntity AS P where P.IsDeleted = 0 AND P.Status = 2)";
            var result = await Items.FromSqlRaw(filter).CountAsync();

            return result;
        }
    }
}
