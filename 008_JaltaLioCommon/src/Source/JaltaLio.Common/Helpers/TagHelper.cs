/*
 * Tag helpers: pick an EPC header hex string from an EPC byte length, and rebuild GS1 tags for two
 * vendor ids whose company prefix has a known wrong length or value. FixWrongTag sets a warning
 * message whenever it replaces the tag.
 */
namespace JaltaLio.Common.Helpers
{
    public static class TagHelper
    {
        /// <summary>
        /// Defines the length of tags that EPC header has been changed.
        /// </summary>
        public static string GetEPCHeaderHex(int epcLengthBytes)
        {
            string epcHeaderHex;
            // Thresholds are inclusive: 12 or fewer bytes, including zero or negative, gives
            // "3400"; 13 or 14 gives "3C00"; 15 or more gives "4400".
            if (epcLengthBytes <= 12)
            {
                epcHeaderHex = "3400";
            }
            else if (epcLengthBytes <= 14)
            {
                epcHeaderHex = "3C00";
            }
            else
            {
                epcHeaderHex = "4400";
            }
            return epcHeaderHex;
        }

        public static Tag FixWrongTag(int vendorId, Tag tag, out string warning)
        {
            // Stays null when the tag is returned unchanged.
            warning = null;
            if (vendorId == 500 && tag.IsGs1)
            {
                // An 8-digit prefix has its last digit moved to the front of the item reference.
                // Prefix "12345678" with item reference "90123" becomes prefix "1234567" and item
                // reference "890123". Substring(7, 1) is that last digit because the length is
                // known to be 8.
                if (tag.CompanyPrefix.Length == 8)
                {
                    warning = $"Northwind Apparel wrong tag found {tag.Value}";
                    
                    var companyPrefix = tag.CompanyPrefix.Substring(0, tag.CompanyPrefix.Length - 1);
                    var itemReference = tag.CompanyPrefix.Substring(7, 1) + tag.ItemReferenceString;

                    tag = new Tag(companyPrefix, itemReference, null, tag.SerialNumber);
                }
            }
            if(vendorId == 158 && tag.IsGs1)
            {
                // This exact prefix is replaced by the same digits with a leading zero, and the
                // item part is taken from ItemNumberOrReference.
                if(tag.CompanyPrefix == "81016274")
                {
                    warning = $"Harbor Goods wrong tag found {tag.Value}";

                    tag = new Tag("081016274", tag.ItemNumberOrReference, null, tag.SerialNumber);
                }
            }

            return tag;
        }
    }
}
