/*
 * Covers how TagParser treats blank, foreign, short and malformed EPCs and closed-loop text tags.
 * It also covers how TagValidator accepts tags per vendor and the header hex derived from the EPC
 * length.
 */
using JaltaLio.Common;
using JaltaLio.Common.Extensions;
using JaltaLio.Common.Helpers;
using Xunit;

namespace JaltaLio.Mobile.Tests.Common
{
    public class TagParserTests
    {
        private readonly TagParser _parser = new TagParser();

        [Theory]
        [InlineData(null)]
        [InlineData("  ")]
        public void EmptyInput_IsAnUnknownTagWithoutValue(string? epc)
        {
            var tag = _parser.Parse(epc);

            Assert.Null(tag.Value);
            Assert.False(tag.IsGs1 || tag.IsGrai || tag.IsCustom);
        }

        [Theory]
        [InlineData("E2801160600002084C7B1A3B")]
        [InlineData("3034")]
        public void ForeignOrShortEpc_IsUnknownAndKeepsItsValue(string epc)
        {
            var tag = _parser.Parse(epc);

            // Unrecognized input keeps its raw string as Value, while blank input keeps none.
            Assert.Equal(epc, tag.Value);
            Assert.False(tag.IsGs1 || tag.IsGrai || tag.IsCustom);
        }

        [Fact]
        public void Sgtin96WithUnknownPartition_IsUnknown()
        {
            // header 0x30, filter 001, partition 111 (not defined)
            var epc = "303C257BF7194E4000001A85";

            var tag = _parser.Parse(epc);

            Assert.False(tag.IsGs1);
            Assert.Equal(epc, tag.Value);
        }

        [Fact]
        public void ClosedLoopTag_GivesVendorItemAndSerial()
        {
            // The tag is pipe-separated text turned to hex. Spaces around the item number are
            // trimmed, and Value is re-encoded from the trimmed parts rather than copied from the
            // input.
            var tag = _parser.Parse("AB| ITEM-7 |42".ToHex());

            Assert.True(tag.IsCustom);
            Assert.Equal("AB", tag.VendorAbbr);
            Assert.Equal("ITEM-7", tag.ItemNumber);
            Assert.Equal("ITEM-7", tag.Key);
            Assert.Equal(42, tag.SerialNumber);
            Assert.Equal("AB|ITEM-7|42".ToHex(), tag.Value);
        }

        [Theory]
        [InlineData("AB", true)]
        [InlineData("ZZ", false)]
        public void Validator_AcceptsCustomTagsOnlyOfTheVendor(string vendorAbbreviation, bool valid)
        {
            var tag = _parser.Parse("AB|ITEM|5".ToHex());

            Assert.Equal(valid, new TagValidator().IsValid(tag, vendorAbbreviation));
        }

        [Theory]
        [InlineData(6789, true)]
        [InlineData(0, false)]
        public void Validator_AcceptsGs1TagsOfAnyVendorWithASerial(long serial, bool valid)
        {
            var tag = _parser.Parse(Sgtin96.GetHexString("0614141", 812345, serial));

            // The vendor ZZ does not matter for GS1 tags, but a serial of 0 makes the tag invalid.
            Assert.Equal(valid, new TagValidator().IsValid(tag, "ZZ"));
        }

        [Theory]
        [InlineData(12, "3400")]
        [InlineData(13, "3C00")]
        [InlineData(14, "3C00")]
        [InlineData(16, "4400")]
        public void EpcHeader_FollowsTheEpcLength(int bytes, string header)
        {
            // The expected values rise by 0x0800 per 16-bit word: 12 bytes are 6 words and give
            // 3400, and 16 bytes are 8 words and give 4400. 13 bytes round up to 7 words, the same
            // as 14.
            Assert.Equal(header, TagHelper.GetEPCHeaderHex(bytes));
        }
    }
}
