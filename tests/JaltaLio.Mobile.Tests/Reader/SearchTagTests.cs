/*
 * Checks that the tag search service, filtered to one product, reports each matching tag's signal
 * between Start and Stop while the simulated trigger is held, and checks how RSSI maps to a
 * percentage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Reader.Services;
using TechnologySolutions.Rfid.Simulation;
using Xunit;
using static JaltaLio.Mobile.Tests.Reader.ReaderRig;

namespace JaltaLio.Mobile.Tests.Reader
{
    /// <summary>
    /// SimulatedReader is static and shared by every test, so the class sits in the collection
    /// whose members xUnit never runs in parallel with one another.
    /// </summary>
    [Collection(nameof(ReaderCollection))]
    public class SearchTagTests
    {
        // The seek filter masks out the SGTIN serial, so every tag of the searched product answers; ignoring the filter value
        // also lets in that product's tags with another filter value.
        [Theory]
        [InlineData(false, new[] { 100, 63 })]
        [InlineData(true, new[] { 100, 63, 56 })]
        public async Task Seek_WhileTheTriggerIsHeld_ReportsTheSignalOfEachTagOfTheProduct(bool ignoreFilterValue, int[] percents)
        {
            // ProductB and NonGs1 answer at -40, stronger than any tag of the product, yet they
            // add nothing to the expected percents, so only the filter decides which tags are
            // reported.
            using var rig = new ReaderRig(Tag(ProductA1, rssi: -42), Tag(ProductA2, rssi: -58), Tag(ProductB, rssi: -40),
                Tag(NonGs1, rssi: -40), Tag(ProductA3Filter3, rssi: -60));
            await rig.ConnectAsync();
            using var search = rig.Get<ISearchTagService>();
            var updates = new List<TagFoundArgs>();
            search.FindUpdate += (s, e) => updates.Add(e);

            await search.ApplyFilter(Convert.FromHexString(ProductA1), ignoreFilterValue);
            SimulatedReader.PressTrigger();
            // The updates are read straight after release with no waiting, so the whole Start to
            // Stop sequence must already have been raised by then.
            SimulatedReader.ReleaseTrigger();

            Assert.Equal(TagSearchingMode.Start, updates.First().Mode);
            Assert.Equal(percents, updates.Where(u => u.Mode == TagSearchingMode.Searching).Select(u => u.Percent));
            Assert.Equal(TagSearchingMode.Stop, updates.Last().Mode);
        }

        [Theory]
        [InlineData(null, 0)]
        [InlineData(-95, 0)]
        [InlineData(-80, 0)]
        [InlineData(-55, 50)]
        [InlineData(-30, 100)]
        [InlineData(-10, 100)]
        public void SignalNormalize_MapsRssiToPercent(int? rssi, int percent)
        {
            Assert.Equal(percent, new SignalNormalize().Normalize(rssi));
        }
    }
}
