/*
 * Checks the pagination headers written from an offset collection, the item-count fallback when no
 * total is given, and date formatting with epoch milliseconds.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using JaltaLio.Common.Helpers;
using JaltaLio.Common.Pagination;
using Xunit;

namespace JaltaLio.Mobile.Tests.Common
{
    public class HelpersTests
    {
        [Fact]
        public void PagingHeaders_CarryTotalOffsetAndReturned()
        {
            // Five items, 20 through 24, at offset 20 of 57: Returned is the item count, 5, not
            // the total.
            var page = Enumerable.Range(20, 5).ToOffsetCollection(20, 57);
            var headers = new NameValueCollection();

            headers.AddPagingHeader(page);

            Assert.Equal("57", headers["X-Pagination-Total"]);
            Assert.Equal("20", headers["X-Pagination-Offset"]);
            Assert.Equal("5", headers["X-Pagination-Returned"]);
        }

        [Fact]
        public void OffsetCollectionWithoutTotal_CountsItsItems()
        {
            // With no total given, TotalCount falls back to the two items present.
            var page = new[] { "a", "b" }.ToOffsetCollection(4);

            Assert.Equal(2, page.TotalCount);
            Assert.Equal(4, page.Offset);
        }

        [Fact]
        public void Dates_FormatAndRoundTripThroughEpochMilliseconds()
        {
            var date = new DateTime(2024, 11, 25, 17, 11, 14, 250, DateTimeKind.Utc);

            Assert.Equal("11/25/2024", date.FormatDate());
            Assert.Equal(string.Empty, ((DateTime?)null).FormatDateTime());
            Assert.Equal(1732554674250, date.ToEpochMs());
            // DateTime equality compares ticks only, so the round trip passes whatever Kind
            // FromEpochMs sets.
            Assert.Equal(date, DateHelper.FromEpochMs(date.ToEpochMs()));
        }
    }
}
