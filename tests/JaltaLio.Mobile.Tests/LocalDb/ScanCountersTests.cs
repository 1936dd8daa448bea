/*
 * Checks how one scan session's tags are sorted into counter groups by matching each scanned key
 * and serial against the vendor's products and inventory tags. SeedAsync writes the products
 * first, then migrates and fills the inventory store, then records tags for two sessions. Every
 * test starts from that same seed, so the expected numbers in all the data rows trace back to the
 * same few rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaLio.Constant.Enums.Inventories;
using JaltaLio.Constant.Enums.Products;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.Application.Core.Enums.Tags;
using JaltaLio.Mobile.LocalDb.Core.Domain;
using JaltaLio.Mobile.LocalDb.Core.Ds;
using JaltaLio.Mobile.LocalDb.EF.Models;
using JaltaLio.Mobile.LocalDb.EF.Services;
using NSubstitute;
using Prism.Ioc;
using Xunit;

namespace JaltaLio.Mobile.Tests.LocalDb
{
    // Scan-session counters: scanned tags (sqlite-net) against products (sqlite-net) and inventory tags (EF), one vendor file.
    public class ScanCountersTests : LocalDbTestBase
    {
        /// <summary>
        /// Session that every assertion reads; SeedAsync also writes a tag under the next id, so
        /// every query has to filter by session.
        /// </summary>
        private const int SessionId = 7;
        private readonly ILogService _log = Substitute.For<ILogService>();

        // ACT = active product, DRF = draft, DEL = deleted, NONE = not a product
        private async Task<InventoryTagsDataService> SeedAsync()
        {
            // Products go in first because a scanned tag's group depends on its product's status
            // and deletion flag; DEL is Active but deleted and lands in the inactive group.
            await new VendorDataService(VendorId).SaveAllAsync(new List<ProductEntity>
            {
                new ProductEntity { Key = "ACT", Status = ProductStatus.Active },
                new ProductEntity { Key = "ACT2", Status = ProductStatus.Active },
                new ProductEntity { Key = "DRF", Status = ProductStatus.Draft },
                new ProductEntity { Key = "DEL", Status = ProductStatus.Active, IsDeleted = true },
            });

            var inventory = Container.Resolve<InventoryTagsDataService>();
            // Migrations must run before MergeTags writes to the inventory tables.
            await inventory.ApplyMigrations();
            // The inventory state of each serial decides its group: ACT:1 Verified gives
            // Reverified, ACT:2 Absent gives Found and ACT:3 Archived gives Archived. Scanned
            // serials with no inventory row, ACT:4 and ACT2:9, count as New.
            await inventory.MergeTags(new List<InventoryTagEntity>
            {
                Tag("ACT", 1, TagInventoryMode.Verified),
                Tag("ACT", 2, TagInventoryMode.Absent),
                Tag("ACT", 3, TagInventoryMode.Archived),
                Tag("ACT2", 5, TagInventoryMode.Absent),
                Tag("DEL", 1, TagInventoryMode.Verified),
                Tag("DEL", 2, TagInventoryMode.Absent),
            });

            var scanTags = new ScanTagsDataService(VendorId, _log);
            await scanTags.Init();
            // (key, serial, epc) as ActiveScanSessionService hands them over
            await scanTags.SaveValues(new[]
            {
                ("ACT", 1L, "e1"), ("ACT", 2L, "e2"), ("ACT", 3L, "e3"), ("ACT", 4L, "e4"), ("ACT2", 9L, "e5"),
                ("DRF", 1L, "e6"), ("DEL", 1L, "e7"), ("NONE", 1L, "e8"),
                ("ACT", 1L, "e1"), // read again: stored once
            }, SessionId);
            // Scanned in another session, so no counter for session 7 may include it.
            await scanTags.SaveValues(new[] { ("ACT", 6L, "other") }, SessionId + 1);
            return inventory;
        }

        /// <summary>
        /// Only key, serial and status matter to the counters; the modified date is fixed.
        /// </summary>
        private static InventoryTagEntity Tag(string key, long serial, TagInventoryMode status) =>
            new InventoryTagEntity { Key = key, SerialNumber = serial, Status = status, ModifiedDate = new DateTime(2024, 5, 1) };

        /// <summary>
        /// Traced for archive false: NONE is unknown, ACT:1 reverified, ACT:2 found, ACT:3
        /// archived, ACT:4 and ACT2:9 new, DRF draft and DEL inactive. That makes 8, because the
        /// repeated e1 is stored once. With archive true, NONE and DRF drop out, leaving 6.
        /// </summary>
        [Theory]
        [InlineData(false, 1, 1, 1, 1, 2, 1, 1, 8)]
        [InlineData(true, 0, 1, 1, 1, 2, 0, 1, 6)] // an archive session counts neither unknown nor draft tags
        public async Task Counters_SortEachScannedTagIntoOneGroup(bool archive, int unknown, int reverified, int found,
            int archived, int @new, int draft, int inactive, int total)
        {
            await SeedAsync();
            var counters = new ScanTagsCountersDataService(VendorId, _log);
            await counters.Init();

            var result = await counters.GetTagTypesCountersForSession(SessionId, archive);

            Assert.Equal(new[] { unknown, reverified, found, archived, @new, draft, inactive, total },
                new[] { result.UnknownTags, result.Reverified, result.Found, result.Archived, result.New, result.Draft, result.Inactive, result.TotalTags });
            // The standalone total query must agree with the total inside the grouped result.
            Assert.Equal(total, await counters.GetTotalTagsCountForSession(SessionId, archive));
        }

        /// <summary>
        /// Each expected string lists key:serial pairs in sorted order, joined by commas.
        /// </summary>
        [Theory]
        [InlineData(ScannedTagTypes.New, "ACT:4,ACT2:9")]
        [InlineData(ScannedTagTypes.Reverified, "ACT:1")]
        [InlineData(ScannedTagTypes.Found, "ACT:2")]
        [InlineData(ScannedTagTypes.Archived, "ACT:3")]
        [InlineData(ScannedTagTypes.Unknown, "NONE:1")]
        [InlineData(ScannedTagTypes.Draft, "DRF:1")]
        [InlineData(ScannedTagTypes.Inactive, "DEL:1")]
        public async Task TagsOfAType_AreTheOnesItsCounterCounts(ScannedTagTypes type, string expected)
        {
            await SeedAsync();
            var scanTags = new ScanTagsDataService(VendorId, _log);
            await scanTags.Init();

            // These lists include the unknown and draft tags, matching the non-archive counts
            // above.
            var tags = await scanTags.GetTagsForSessionByType(SessionId, type);

            Assert.Equal(expected, string.Join(",", tags.Select(t => $"{t.Key}:{t.SerialNumber}").OrderBy(s => s)));
            // Counts only entries whose key is exactly ACT. For New the expected value is
            // therefore 1, because ACT2:9 does not start with "ACT:"; for Unknown it is 0.
            Assert.Equal(expected.Split(',').Count(s => s.StartsWith("ACT:")),
                await scanTags.TagKeyCountForType(SessionId, type, "ACT"));
        }

        [Fact]
        public async Task AbsentAndVerifiedInventory_CountOnlyActiveProducts()
        {
            var inventory = await SeedAsync();

            // The Absent rows are ACT:2, ACT2:5 and DEL:2; the deleted product's tag is left out,
            // giving 2.
            Assert.Equal(2, await inventory.GetAbsentTagsCount());
            // The Verified rows are ACT:1 and DEL:1; only ACT:1 belongs to a product that is not
            // deleted, giving 1.
            Assert.Equal(1, await inventory.GetVerifiedTagsCount());
        }
    }
}
