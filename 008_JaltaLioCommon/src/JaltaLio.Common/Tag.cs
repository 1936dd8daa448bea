/*
 * Models a tag in one of three shapes, SGTIN-96, GRAI-96 or vendor-specific custom, chosen by
 * which properties are filled. The constructors fill those properties and compute Value through
 * Sgtin96, Grai96 or ToHex. The computed getters test IsGs1, then IsGrai, then the custom case, in
 * that order, to build display and grouping text.
 */
using System;
using JaltaLio.Common.Extensions;

namespace JaltaLio.Common
{
    public class Tag
    {
        public long? ItemReference { get; set; }
        public string ItemReferenceString { get; set; }

        public long SerialNumber { get; set; }

        public string CompanyPrefix { get; set; }

        [Obsolete]
        public string GroupingKey
        {
            get
            {
                if (IsGs1)
                    return $"sgtin-96:{CompanyPrefix}.{ItemReference}";

                if (IsGrai)
                    return $"grai-96:{CompanyPrefix}.{GraiType}";

                // Custom and unrecognised tags both reach this line; if both parts are null the
                // key is just "|".
                return VendorAbbr + "|" + ItemNumber;
            }
        }

        public string Value { get; set; }
        public string DisplayValue
        {
            get
            {
                // Prefix "0614141", reference string "812345" and serial 6789 give
                // "sgtin-96:0614141.812345.6789"; a custom tag with a blank ItemNumber falls back
                // to Value.
                if (IsGs1)
                    return $"sgtin-96:{CompanyPrefix}.{ItemReferenceString}.{SerialNumber}";

                if (IsGrai)
                    return $"grai-96:{CompanyPrefix}.{GraiTypeString}.{SerialNumber}";

                if (IsCustom && !string.IsNullOrWhiteSpace(ItemNumber))
                    return $"{VendorAbbr}|{ItemNumber}|{SerialNumber}";

                return Value;
            }
        }

        public int? GraiType { get; set; }
        public string GraiTypeString { get; set; }

        /// <summary>
        /// IsGs1 and IsGrai both need CompanyPrefix; if ItemReference and GraiType are both set,
        /// every getter treats the tag as SGTIN because IsGs1 is tested first.
        /// </summary>
        public bool IsGs1 => CompanyPrefix != null && ItemReference != null;
        
        public bool IsCustom => VendorAbbr != null;

        public bool IsGrai => CompanyPrefix != null && GraiType != null;

        public string VendorAbbr { get; set; }
        public string ItemNumber { get; set; }

        public string ItemNumberOrReference
        {
            get
            {
                if (IsGs1)
                    return ItemReferenceString;

                if (IsGrai)
                    return GraiTypeString;

                return ItemNumber;
            }
        }

        public string Key { get; set; }

        public Tag()
        {
        }

        public Tag(string companyPrefix, string itemNumberOrReference, string vendorAbbreviation, long serialNumber)
        {
            // A blank prefix selects the custom shape; otherwise a non-numeric reference leaves
            // every property unset, including Value and Key.
            if (string.IsNullOrWhiteSpace(companyPrefix))
            {
                VendorAbbr = vendorAbbreviation;
                SerialNumber = serialNumber;
                ItemNumber = itemNumberOrReference;
                Value = $"{VendorAbbr}|{ItemNumber}|{SerialNumber}".ToHex();
                Key = ItemNumber;
            }
            else
            {
                if (long.TryParse(itemNumberOrReference, out var itemReference))
                {
                    CompanyPrefix = companyPrefix;
                    SerialNumber = serialNumber;
                    ItemReference = itemReference;
                    // Pads the reference so the prefix plus reference make 13 digits: a 7-digit
                    // prefix and reference 12 give "000012", and Key is the 13-digit
                    // concatenation.
                    ItemReferenceString = itemReference.ToString().PadLeft(13 - companyPrefix.Length, '0');
                    // The prefix must be 6 to 12 characters here, or Sgtin96 finds no partition
                    // and throws.
                    Value = Sgtin96.GetHexString(companyPrefix, itemReference, serialNumber);
                    Key = CompanyPrefix + ItemReferenceString;
                }
            }
        }

        public Tag(string companyPrefix, int graiType, int serialNumber)
        {
            CompanyPrefix = companyPrefix;
            GraiType = graiType;
            // Pads the type so the prefix plus type make 12 digits; companyPrefix must not be
            // null, or reading Length throws.
            GraiTypeString = graiType.ToString().PadLeft(12 - companyPrefix.Length, '0');
            SerialNumber = serialNumber;
            Value = Grai96.GetHexString(CompanyPrefix, graiType, serialNumber);
        }
    }
}
