/*
 * Holds one row of the SGTIN-96/GRAI-96 partition table: the 3-bit partition number, plus the bits
 * and decimal digits taken by the company prefix.
 */
namespace JaltaLio.Common
{
    public class PartitionValue
    {
        public PartitionValue(byte partitionNumber, int companyPrefixBits, byte companyPrefixDigits)
        {
            PartitionNumber = partitionNumber;
            CompanyPrefixBits = companyPrefixBits;
            CompanyPrefixDigits = companyPrefixDigits;
        }

        public int CompanyPrefixBits { get; }
        public byte PartitionNumber { get; set; }

        public byte CompanyPrefixDigits { get; set; }
    }
}
