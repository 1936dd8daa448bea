/*
 * Adapts the shared TagValidator to the app's settings. A GS1 tag passes only if the base check
 * passes and one more condition holds. Either the preference to show unknown-prefix tags is on, or
 * the tag's company prefix is among the current user's vendor prefixes. The interface IsValid
 * simply forwards to the base implementation.
 */
using Prism.Ioc;
using JaltaLio.Common;
using JaltaLio.Mobile.Application.Contracts.Services;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services
{
    public class TagValidationService : TagValidator, ITagValidationService
    {
        private readonly IApplicationPreferences _applicationPreferences;
        private readonly IUserContext _userContext;

        public TagValidationService(IApplicationPreferences applicationPreferences, IUserContext userContext)
        {
            _applicationPreferences = applicationPreferences;
            _userContext = userContext;
        }

        protected override bool IsValidGs1(Tag tag)
        {
            // With ShowUnknownPrefixTags off, this reads _userContext.Vendor, so a vendor must be
            // set in the user context at that point.
            return base.IsValidGs1(tag)
                   && (_applicationPreferences.ShowUnknownPrefixTags
                       || _userContext.Vendor.CompanyPrefixes.Contains(tag.CompanyPrefix));
        }

        bool ITagValidationService.IsValid(Tag tag, string vendorAbbreviation)
        {
            return base.IsValid(tag, vendorAbbreviation);
        }
    }
}
