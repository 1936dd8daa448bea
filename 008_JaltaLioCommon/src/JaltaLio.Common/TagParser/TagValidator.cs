/*
 * Accepts GRAI, GS1 or the given vendor's tags, but only with a positive serial number.
 */
namespace JaltaLio.Common
{
	public class TagValidator
	{
		public bool IsValid(Tag tag, string vendorAbbreviation) =>
			(tag.IsGrai || IsValidGs1(tag) || tag.VendorAbbr == vendorAbbreviation)
				&& tag.SerialNumber > 0;

		protected virtual bool IsValidGs1(Tag tag) => tag.IsGs1;
	}
}
