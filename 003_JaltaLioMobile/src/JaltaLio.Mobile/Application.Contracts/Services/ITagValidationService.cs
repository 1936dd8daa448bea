/*
 * Declares a check of a Tag against a vendor abbreviation that returns a bool.
 */
using JaltaLio.Common;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface ITagValidationService
    {
        bool IsValid(Tag tag, string vendorAbbreviation);
    }
}
