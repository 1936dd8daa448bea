/*
 * Encodes an SGTIN-96 tag as 96 bits: an 8-bit header, a 3-bit filter fixed to trade item, a 3-bit
 * partition, then a company prefix and item reference sharing 44 bits, and a 38-bit serial. The
 * partition is always derived from the prefix length. GetBytesString builds the bit string and
 * splits it into 8-bit chunks, which the public methods render as hex or bytes. A prefix of 6 to
 * 12 characters is required before either encoding call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaLio.Common.Extensions;

namespace JaltaLio.Common
{
    public static class Sgtin96
    {
        private const byte MaxAllowedCompanyPrefixDigits = 12;
        private const byte MinAllowedCompanyPrefixDigits = 6;

        /// <summary>
        /// 48 is 00110000, so a well-formed SGTIN-96 hex string starts with "30".
        /// </summary>
        public static byte Header => 48;

        public static byte CompanyPrefixAndItemRefBitsCount => 44;

        /// <summary>
        /// A prefix and item reference together make 13 decimal digits; Tag pads item references to
        /// 13 minus the prefix length to match.
        /// </summary>
        public static byte CompanyPrefixAndItemRefDigitsCount => 13;

        /// <summary>
        /// Written into the 3-bit filter field as "001".
        /// </summary>
        public static int FilterValueTradeItem => 1;

        public static List<PartitionValue> PartitionValues { get; }
            = new List<PartitionValue>
            {
                new PartitionValue(partitionNumber: 0, companyPrefixBits: 40, companyPrefixDigits: 12),
                new PartitionValue(partitionNumber: 1, companyPrefixBits: 37, companyPrefixDigits: 11),
                new PartitionValue(partitionNumber: 2, companyPrefixBits: 34, companyPrefixDigits: 10),
                new PartitionValue(partitionNumber: 3, companyPrefixBits: 30, companyPrefixDigits: 9),
                new PartitionValue(partitionNumber: 4, companyPrefixBits: 27, companyPrefixDigits: 8),
                new PartitionValue(partitionNumber: 5, companyPrefixBits: 24, companyPrefixDigits: 7),
                new PartitionValue(partitionNumber: 6, companyPrefixBits: 20, companyPrefixDigits: 6)
            };

        public static byte SerialNumberBitsCount => 38;

        /// <summary>
        /// Bit offsets from the tag start: the filter at 8, the partition at 11, and the company
        /// prefix at 14.
        /// </summary>
        public static byte CompanyPrefixOffset => (byte) (PartitionOffset + PartitionBitsCount);
        public static byte FilterValueBitsCount => 3;
        public static byte FilterValueOffset => 8;

        public static byte PartitionBitsCount => 3;
        public static byte PartitionOffset => (byte) (FilterValueOffset + FilterValueBitsCount);

        public static string GetHexString(string companyPrefix, long itemReference, long serialNumber)
        {
            // GetPartition returns null for a prefix outside 6 to 12 characters, and
            // GetBytesString then throws NullReferenceException, so callers must check the length
            // first.
            var bytesString = GetBytesString(GetPartition(companyPrefix), companyPrefix, itemReference, serialNumber);
            // Each 8-character chunk is parsed in base 2 and formatted as two uppercase hex
            // digits, giving 24 characters for a 96-bit tag.
            var asHex = bytesString.Select(b => Convert
                .ToInt32(b, 2)
                .ToString("X2"));
            return string.Join(string.Empty, asHex);
        }

        public static byte[] GetBytes(string companyPrefix, long itemReference, long serialNumber = 0)
        {
            return GetBytesString(GetPartition(companyPrefix), companyPrefix, itemReference, serialNumber)
                .Select(b => Convert.ToByte(b, 2))
                .ToArray();
        }

        public static bool IsValidCompanyPrefixLength(string companyPrefix)
        {
            if (companyPrefix.Length < MinAllowedCompanyPrefixDigits ||
                companyPrefix.Length > MaxAllowedCompanyPrefixDigits)
                return false;

            return true;
        }

        public static PartitionValue GetPartition(string companyPrefix)
        {
            if (companyPrefix == null) throw new ArgumentNullException(nameof(companyPrefix));

            if (!IsValidCompanyPrefixLength(companyPrefix))
                return null;

            var partition = PartitionValues.SingleOrDefault(pv => pv.CompanyPrefixDigits == companyPrefix.Length);

            return partition;
        }

        private static IEnumerable<string> GetBytesString(PartitionValue partition, string companyPrefix,
            long itemReference, long serialNumber)
        {
            // The item reference gets the bits the prefix leaves: a 7-digit prefix takes 24 bits,
            // leaving 44 - 24 = 20 for the reference.
            var itemRefBits = CompanyPrefixAndItemRefBitsCount - partition.CompanyPrefixBits;

            var header = Convert.ToString(Header, 2)
                .PadLeft(8, '0');

            var filterValue = Convert.ToString(FilterValueTradeItem, 2)
                .PadLeft(FilterValueBitsCount, '0');

            var partitionNumber = Convert.ToString(partition.PartitionNumber, 2)
                .PadLeft(PartitionBitsCount, '0');

            // The prefix is parsed as a decimal number; leading zeros leave the value but still
            // count toward the length that picked the partition.
            var paddedCompanyPrefix = Convert.ToString(Convert.ToInt64(companyPrefix), 2)
                .PadLeft(partition.CompanyPrefixBits, '0');

            var paddedItemReference = Convert.ToString(itemReference, 2)
                .PadLeft(itemRefBits, '0');

            var fixedLengthSerial = Convert.ToString(serialNumber, 2)
                .PadLeft(SerialNumberBitsCount, '0');

            // PadLeft only widens, so an item reference or serial too large for its field
            // lengthens the string and moves every later field off its 96-bit position.
            return (header
                    + filterValue
                    + partitionNumber
                    + paddedCompanyPrefix
                    + paddedItemReference
                    + fixedLengthSerial)
                .SplitByLength(8);
        }
    }
}
