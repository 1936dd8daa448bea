/*
 * Tests the EF store of inventory tags for one vendor database, resolved from the container that
 * LocalDbTestBase sets up. ApplyMigrations brings a fresh or an initial-scheme database to the
 * current model and keeps its rows. MergeTags upserts rows matched by Key and SerialNumber. Get
 * and GetLastModifiedDate read the stored tags back for the assertions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaLio.Constant.Enums.Inventories;
using JaltaLio.Mobile.LocalDb.EF.Configurations;
using JaltaLio.Mobile.LocalDb.EF.Models;
using JaltaLio.Mobile.LocalDb.EF.Services;
using JaltaLio.Mobile.LocalDb.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Prism.Ioc;
using Xunit;

namespace JaltaLio.Mobile.Tests.LocalDb
{
    // The EF inventory-tags store: its migrations on a fresh or an old database, and the upsert by Key + SerialNumber.
    public class InventoryTagsDbTests : LocalDbTestBase
    {
        /// <summary>
        /// Resolved from the container on each use.
        /// </summary>
        private InventoryTagsDataService Service => Container.Resolve<InventoryTagsDataService>();

        [Fact]
        public async Task FreshDatabase_MigratesToTheCurrentModel()
        {
            await Service.ApplyMigrations();

            // Two entries in the EF history: the initial migration and one after it.
            Assert.Equal(2, Scalar(VendorDbPath, "SELECT COUNT(*) FROM __EFMigrationsHistory"));
            // The current model has a Status column on the tags table.
            Assert.Equal(1, Scalar(VendorDbPath, "SELECT COUNT(*) FROM pragma_table_info('InventoryTagEntity') WHERE name = 'Status'"));
            await Service.ApplyMigrations(); // nothing pending: no error
            // A fresh database holds no tags.
            Assert.Empty(await Service.Get());
        }

        [Fact]
        public async Task DatabaseOfTheFirstScheme_KeepsItsTagsWithHiddenAsStatus()
        {
            // Builds the context for this vendor's inventory-tags database and migrates it only to
            // the initial scheme, which has a Hidden column.
            var context = Container.Resolve<IDbContextCreator>().BuildDbContext(new DbParam { DbType = DbType.InventoryTags, Id = VendorId });
            await context.GetService<IMigrator>().MigrateAsync("20240901000000_InitialCreate");
            // A raw insert into the old columns, since the current entity has no Hidden property.
            await context.Database.ExecuteSqlRawAsync(
                "INSERT INTO InventoryTagEntity (Key, SerialNumber, ModifiedDate, AbsentDate, Hidden) VALUES ('K', 5, 0, 1, 2)");

            await Service.ApplyMigrations();

            var tag = Assert.Single(await Service.Get());
            // Hidden 2 comes through the migration as Status Absent, with key and serial kept.
            Assert.Equal(("K", 5L, TagInventoryMode.Absent), (tag.Key, tag.SerialNumber, tag.Status));
        }

        [Fact]
        public async Task MergeTags_UpdatesByKeyAndSerialAndAddsTheRest()
        {
            var service = Service;
            await service.ApplyMigrations();
            // Fixed UTC time, so that the ModifiedDate comparisons are exact.
            var date = new DateTime(2024, 11, 25, 17, 11, 14, DateTimeKind.Utc);
            await service.MergeTags(new List<InventoryTagEntity>
            {
                new InventoryTagEntity { Key = "A", SerialNumber = 1, Status = TagInventoryMode.Verified, ModifiedDate = date },
                new InventoryTagEntity { Key = "A", SerialNumber = 2, Status = TagInventoryMode.Verified, ModifiedDate = date },
            });
            // Ids after the first merge, ordered by serial, for checking that rows are updated
            // rather than replaced.
            var firstIds = (await Service.Get()).OrderBy(t => t.SerialNumber).Select(t => t.Id).ToList();

            await service.MergeTags(new List<InventoryTagEntity>
            {
                new InventoryTagEntity { Key = "A", SerialNumber = 2, Status = TagInventoryMode.Archived, ModifiedDate = date.AddDays(1) },
                new InventoryTagEntity { Key = "B", SerialNumber = 2, Status = TagInventoryMode.Absent, ModifiedDate = date },
            });

            // A2 matches on both key and serial and is updated. B2 shares only the serial, so it
            // is added.
            var tags = (await Service.Get()).OrderBy(t => t.Key).ThenBy(t => t.SerialNumber).ToList();
            Assert.Equal(new[] { "A1:Verified", "A2:Archived", "B2:Absent" }, tags.Select(t => $"{t.Key}{t.SerialNumber}:{t.Status}"));
            // The existing rows keep their ids.
            Assert.Equal(firstIds, tags.Take(2).Select(t => t.Id)); // updated in place
            Assert.Equal(date.AddDays(1), tags[1].ModifiedDate);
            // The latest ModifiedDate among the rows, the one from the update a day later.
            Assert.Equal(date.AddDays(1), await Service.GetLastModifiedDate());
        }
    }
}
