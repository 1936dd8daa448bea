/*
 * Checks the SGTIN-96 and GRAI-96 encoders by parsing their hex output back with TagParser, and
 * checks how the partition is chosen from the company prefix length.
 */
using JaltaLio.Common;
using JaltaLio.Common.Extensions;
using Xunit;

namespace JaltaLio.Mobile.Tests.Common
{
    public class EpcEncodingTests
    {
        [Fact]
        public void Sgtin96_EncodesTheGs1ExampleWithTradeItemFilter_AndParsesBack()
        {
            var hex = Sgtin96.GetHexString("0614141", 812345, 6789);

            // The leading 3034 holds header 0x30, filter 1 and partition 5. Partition 5 is the one
            // a seven-digit company prefix such as 0614141 gets.
            Assert.Equal("3034257BF7194E4000001A85", hex);
            var tag = new TagParser().Parse(hex);
            Assert.True(tag.IsGs1);
            Assert.Equal("0614141", tag.CompanyPrefix);
            Assert.Equal("812345", tag.ItemReferenceString);
            Assert.Equal("0614141812345", tag.Key);
            Assert.Equal(6789, tag.SerialNumber);
            Assert.Equal("sgtin-96:0614141.812345.6789", tag.DisplayValue);
            Assert.Equal(hex, tag.Value);
        }

        [Theory]
        [InlineData("123456789012", 0)]
        [InlineData("01234567890", 1)]
        [InlineData("123456", 6)]
        public void Sgtin96_PicksThePartitionByCompanyPrefixLength(string companyPrefix, int partition)
        {
            // The expected values are 12 minus the prefix length: 12 digits give 0, 11 give 1 and
            // 6 give 6.
            Assert.Equal(partition, Sgtin96.GetPartition(companyPrefix).PartitionNumber);
        }

        [Theory]
        [InlineData("12345")]
        [InlineData("1234567890123")]
        public void CompanyPrefixOutsideSixToTwelveDigits_HasNoPartition(string companyPrefix)
        {
            // Five or thirteen digits have no partition, so GetPartition gives null.
            Assert.Null(Sgtin96.GetPartition(companyPrefix));
        }

        [Fact]
        public void Grai96_EncodesAndParsesBack()
        {
            var hex = Grai96.GetHexString("0614141", 123, 400);

            Assert.StartsWith("33", hex);
            var tag = new TagParser().Parse(hex);
            Assert.True(tag.IsGrai);
            // IsGs1 is false for a GRAI tag, so here that flag is set for SGTIN tags, not for
            // every GS1 scheme.
            Assert.False(tag.IsGs1);
            Assert.Equal(123, tag.GraiType);
            // The asset type 123 is zero-padded to five digits, the width left beside a
            // seven-digit prefix.
            Assert.Equal("00123", tag.GraiTypeString);
            Assert.Equal(400, tag.SerialNumber);
            Assert.Equal("grai-96:0614141.00123.400", tag.DisplayValue);
        }

        [Fact]
        public void TagConstructor_BuildsTheSameEpcAsTheEncoder()
        {
            // The third argument is null. The expected Value is the encoder's hex for the same
            // prefix, item reference and serial.
            var tag = new Tag("0614141", "812345", null, 6789);

            Assert.Equal(Sgtin96.GetHexString("0614141", 812345, 6789), tag.Value);
            Assert.Equal("0614141812345", tag.Key);
        }
    }
}
