/*
 * Checks that the tag writer sets the PC word and zero-pads the EPC to a supported length, that it
 * throws a known message and leaves tags unchanged when a write cannot be done, and that it can
 * target one tag by its TID.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Reader.Interfaces;
using TechnologySolutions.Rfid.Simulation;
using Xunit;
using static JaltaLio.Mobile.Tests.Reader.ReaderRig;

namespace JaltaLio.Mobile.Tests.Reader
{
    [Collection(nameof(ReaderCollection))]
    public class TagWriterTests
    {
        /// <summary>
        /// The top five PC bits hold the EPC length in 16-bit words: 3400 is 6 words (12 bytes),
        /// 3C00 is 7 and 4400 is 8, so ABCD's 2 bytes gain 10 zero bytes to reach 12.
        /// </summary>
        [Theory]
        [InlineData(ProductA1, "3400", ProductA1)]
        [InlineData("ABCD", "3400", "ABCD00000000000000000000")]
        [InlineData(ProductA1 + "01", "3C00", ProductA1 + "0100")]
        [InlineData(ProductA1 + "010203", "4400", ProductA1 + "01020300")]
        public async Task Write_PutsThePcWordAndTheEpcPaddedTo12_14_16Bytes(string epc, string pc, string written)
        {
            using var rig = new ReaderRig(Tag(NonGs1));
            await rig.ConnectAsync();

            Assert.True(await rig.Get<ITagWriter>().WriteAsync(epc));

            var tag = SimulatedReader.Tags.Single();
            Assert.Equal((pc, written), (tag.Pc, tag.Epc));
        }

        [Theory]
        [InlineData(false, false, ProductA1, LoggingMessages.Error.csNoTranspondersError)]
        [InlineData(true, false, ProductA1 + "0102030405060708", LoggingMessages.Error.csNotEnoughTransponderMemoryError)]
        [InlineData(true, true, ProductA1, "Memory Locked")]
        public async Task Write_ThatFails_ThrowsTheReason(bool tagInField, bool locked, string epc, string reason)
        {
            // ProductA1 plus eight bytes is 20 bytes, which is past the 16-byte maximum.
            using var rig = new ReaderRig(tagInField ? new[] { Tag(NonGs1) } : new SimulatedTag[0]);
            await rig.ConnectAsync();
            var writer = rig.Get<ITagWriter>();
            if (locked)
            {
                Assert.True(await writer.LockAsync(NonGs1));
            }

            // Assert.ThrowsAsync requires exactly Exception and does not accept a subclass.
            var error = await Assert.ThrowsAsync<Exception>(() => writer.WriteAsync(epc));

            Assert.Equal(reason, error.Message);
            // With no tag in the field, this passes over an empty list.
            Assert.All(SimulatedReader.Tags, t => Assert.Equal(NonGs1, t.Epc));
        }

        [Fact]
        public async Task WriteByTid_WritesOnlyTheTagWithThatTid()
        {
            // Both tags share an EPC and differ only in the last digit of the TID, so only the TID
            // can pick the second tag.
            using var rig = new ReaderRig(Tag(NonGs1, "E2801160200074CF085609A1"), Tag(NonGs1, "E2801160200074CF085609A2"));
            await rig.ConnectAsync();

            Assert.True(await rig.Get<ITagWriter>().WriteByTidAsync("E2801160200074CF085609A2", ProductA2));

            Assert.Equal(new[] { NonGs1, ProductA2 }, SimulatedReader.Tags.Select(t => t.Epc));
        }
    }
}
