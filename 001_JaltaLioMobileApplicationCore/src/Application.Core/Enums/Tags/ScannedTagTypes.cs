/*
 * Fourteen tag categories, numbered zero to thirteen in the order declared.
 */
namespace JaltaLio.Mobile.Application.Core.Enums.Tags
{
    public enum ScannedTagTypes
    {
        /// <summary>
        /// All is zero, so an unset value of this type reads as All.
        /// </summary>
        All,
        New,
        Reverified,
        Found,
        Unknown,
        Archived,
        Inactive,
        Draft,
        Known,
        Filtered,
        Location,
        Tag,
        TagWithB,
        NoRssi
    }
}
