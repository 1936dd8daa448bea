/*
 * Turns a tag string into a Tag by trying formats in a fixed order: a pipe-delimited closed-loop
 * text tag, then SGTIN-96, then GRAI-96. Blank input gives a Tag whose Value is null, and any
 * other unmatched input gives a Tag carrying only its raw string. The string is first converted to
 * bytes by the ToBytes extension, and the binary decoders read bit fields at offsets taken from
 * the Sgtin96 and Grai96 tables. They reject unknown partitions and numbers too wide for their
 * digit count. The closed-loop check runs first, so bytes whose ASCII text has '|' at index 2
 * never reach the binary decoders.
 */
using System;
using System.Collections;
using System.Linq;
using JaltaLio.Common.Extensions;

namespace JaltaLio.Common
{
	public class TagParser
	{
		public Tag Parse(string str)
		{
			if (string.IsNullOrWhiteSpace(str))
			{
				return Unknown(null);
			}

			var bytes = str.ToBytes();
			if (IsClosedLoopTradeItem(bytes))
			{
				return ParseClosedLoopTradeItem(bytes);
			}

			if (IsGtin96(bytes))
			{
				return BytesToSgtin96Tag(bytes, str);
			}

			if (IsGrai(bytes))
			{
				return BytesToGrai96Tag(bytes, str);
			}

			return Unknown(str);
		}

		private static Tag Unknown(string value) => new Tag
		{
			Value = value,
		};

		private Tag ParseClosedLoopTradeItem(byte[] bytes)
		{
			var str = System.Text.Encoding.ASCII.GetString(bytes);
			return ParseOld(str);
		}

		private static bool IsClosedLoopTradeItem(byte[] bytes)
		{
			var str = System.Text.Encoding.ASCII.GetString(bytes).Trim();
			// The trimmed text must be longer than three characters with '|' at index 2; for
			// example, "AB|123|45" qualifies.
			return str.Length > 3 && str[2] == '|';
		}

		//вендорабрев|итемнамбер|серийник
		private Tag ParseOld(string str)
		{
			// Removes NUL characters, which ASCII decoding of the raw bytes can leave in the text.
			str = str.Trim().Replace("\0", "");
			var parts = str.Split('|');

			for (var i = 0; i < parts.Length; i++)
			{
				parts[i] = parts[i].Trim();
			}

			// Value is built from the rejoined trimmed parts, so spaces around the separators do
			// not change it.
			var result = new Tag
			{
				Value = string.Join("|", parts).ToHex(),
			};

			// When reached from Parse, this always holds and parts[1] exists, because the detector
			// requires '|' at index 2 of the trimmed text.
			if (parts[0].Length <= 2)
			{
				result.VendorAbbr = parts[0];
				result.ItemNumber = parts[1];
				result.Key = result.ItemNumber;
				if (parts.Length >= 3)
				{
					long num;
					// A missing or non-numeric third part, as in "AB|123|x", leaves SerialNumber
					// unassigned.
					if (long.TryParse(parts[2], out num))
					{
						result.SerialNumber = num;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Reads the partition, looks up the bits and digits it gives the company prefix, and gives
		/// the item reference the rest of the shared field. It then reads the prefix, item
		/// reference and serial at consecutive offsets. For example, a 44-bit shared field with a
		/// 24-bit prefix leaves 20 bits for the item reference.
		/// </summary>
		public static Tag BytesToSgtin96Tag(byte[] bytes, string tag)
		{
			var partitionBits = new BitArray((int)Sgtin96.PartitionBitsCount);
			partitionBits.FillFromSource(bytes, Sgtin96.PartitionOffset);
			int partition = partitionBits.GetInt32();

			PartitionValue partitionValue = Sgtin96.PartitionValues.SingleOrDefault(pv => pv.PartitionNumber == partition);
			// A partition number not in the table makes the tag unknown.
			if (partitionValue == null)
				return Unknown(tag);

			int itemRefBitsCount = Sgtin96.CompanyPrefixAndItemRefBitsCount - partitionValue.CompanyPrefixBits;
			int itemRefDigitsCount = Sgtin96.CompanyPrefixAndItemRefDigitsCount - partitionValue.CompanyPrefixDigits;

			BitArray serialNumberBits = new BitArray((int)Sgtin96.SerialNumberBitsCount);
			BitArray itemRefBits = new BitArray(itemRefBitsCount);
			BitArray companyPrefixBits = new BitArray((int)partitionValue.CompanyPrefixBits);

			int companyPrefixOffset = (int)Sgtin96.CompanyPrefixOffset;
			int itemRefOffset = companyPrefixOffset + (int)partitionValue.CompanyPrefixBits;
			int serialNumberOffset = itemRefOffset + itemRefBitsCount;

			companyPrefixBits.FillFromSource(bytes, companyPrefixOffset);
			itemRefBits.FillFromSource(bytes, itemRefOffset);
			serialNumberBits.FillFromSource(bytes, serialNumberOffset);

			long itemRef = itemRefBits.GetInt64();
			// Left padding restores leading zeros, so 123 with 7 expected digits becomes
			// "0000123". A number with more digits than allowed stays too long, and the check
			// below then returns Unknown.
			string itemReferenceStr = itemRef.ToString().PadLeft(Sgtin96.CompanyPrefixAndItemRefDigitsCount - partitionValue.CompanyPrefixDigits, '0');
			string companyPrefixStr = companyPrefixBits.GetInt64().ToString().PadLeft((int)partitionValue.CompanyPrefixDigits, '0');
			long serialNumber = serialNumberBits.GetInt64();

			if (itemReferenceStr.Length != itemRefDigitsCount || companyPrefixStr.Length != partitionValue.CompanyPrefixDigits)
			{
				return Unknown(tag);
			}

			// Value is regenerated from the decoded fields, not copied from the input string.
			return new Tag
			{
				ItemReference = itemRef,
				ItemReferenceString = itemReferenceStr,
				Key = companyPrefixStr + itemReferenceStr,
				SerialNumber = serialNumber,
				CompanyPrefix = companyPrefixStr,
				Value = Sgtin96.GetHexString(companyPrefixStr, itemRef, serialNumber),
			};
		}

		/// <summary>
		/// Accepts 12 to 16 bytes whose first byte equals the SGTIN-96 header; 12 bytes hold the 96
		/// bits.
		/// </summary>
		public static bool IsGtin96(byte[] bytes) => bytes.Length >= 12 && bytes.Length <= 16 && bytes[0] == Sgtin96.Header;


		/// <summary>
		/// Has no upper length bound, unlike IsGtin96, and runs only after IsGtin96 has failed.
		/// </summary>
		public static bool IsGrai(byte[] bytes) => bytes.Length >= 12 && bytes[0] == Grai96.Header;

		private Tag BytesToGrai96Tag(byte[] bytes, string tag)
		{
			// check filter value
			var filterBits = new BitArray((int)Grai96.FilterValueBitsCount);
			filterBits.FillFromSource(bytes, Grai96.FilterValueOffset);

			// Only one filter value is accepted; any other makes the tag unknown.
			if (filterBits.GetInt32() != Grai96.FilterValue)
			{
				return Unknown(tag);
			}

			// get partition
			var partitionBits = new BitArray((int)Grai96.PartitionBitsCount);
			partitionBits.FillFromSource(bytes, Grai96.PartitionOffset);
			int partition = partitionBits.GetInt32();

			PartitionValue partitionValue = Grai96.PartitionValues.SingleOrDefault(pv => pv.PartitionNumber == partition);
			if (partitionValue == null)
				return Unknown(tag);

			// get serial number and type
			int typeBitsCount = Grai96.CompanyPrefixAndTypeBitsCount - partitionValue.CompanyPrefixBits;
			int typeDigitsCount = Grai96.CompanyPrefixAndTypeDigitsCount - partitionValue.CompanyPrefixDigits;

			BitArray serialNumberBits = new BitArray((int)Grai96.SerialNumberBitsCount);
			BitArray typeBits = new BitArray(typeBitsCount);
			BitArray companyPrefixBits = new BitArray((int)partitionValue.CompanyPrefixBits);

			byte companyPrefixOffset = Grai96.CompanyPrefixOffset;
			int typeOffset = companyPrefixOffset + (int)partitionValue.CompanyPrefixBits;
			int serialNumberOffset = typeOffset + typeBitsCount;

			companyPrefixBits.FillFromSource(bytes, companyPrefixOffset);
			typeBits.FillFromSource(bytes, typeOffset);
			serialNumberBits.FillFromSource(bytes, serialNumberOffset);

			var type = typeBits.GetInt32();
			var typeStr = type.ToString().PadLeft(typeDigitsCount, '0');
			// A type with more digits than its width returns Unknown; shorter values were
			// zero-padded above.
			if (typeStr.Length != typeDigitsCount)
			{
				return Unknown(tag);
			}

			string companyPrefixStr = companyPrefixBits.GetInt64().ToString().PadLeft((int)partitionValue.CompanyPrefixDigits, '0');
			long serialNumber = serialNumberBits.GetInt64();
			return new Tag
			{
				GraiType = type,
				GraiTypeString = typeStr,
				Key = companyPrefixStr + typeStr,
				SerialNumber = serialNumber,
				CompanyPrefix = companyPrefixStr,
				Value = Grai96.GetHexString(companyPrefixStr, type, serialNumber),
			};
		}
	}
}
