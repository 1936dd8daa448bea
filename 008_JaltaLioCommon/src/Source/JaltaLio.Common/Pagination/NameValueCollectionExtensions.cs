/*
 * Writes pagination response headers from an OffsetCollection, formatting numbers with the
 * invariant culture.
 */
using System.Collections.Specialized;
using System.Globalization;

namespace JaltaLio.Common.Pagination
{
    public static class NameValueCollectionExtensions
    {
        public static void AddPagingHeader<T>(this NameValueCollection nameValueCollection, OffsetCollection<T> collection)
        {
            nameValueCollection.Add("X-Pagination-Total", collection.TotalCount.ToString(CultureInfo.InvariantCulture));
            nameValueCollection.Add("X-Pagination-Offset", collection.Offset.ToString(CultureInfo.InvariantCulture));
            nameValueCollection.Add("X-Pagination-Returned", collection.Count.ToString(CultureInfo.InvariantCulture));
            // Lets browser scripts read the three custom headers on cross-origin responses. Add
            // appends values, so calling this twice yields comma-joined duplicates.
            nameValueCollection.Add("Access-Control-Expose-Headers", "X-Pagination-Total, X-Pagination-Offset, X-Pagination-Returned");
        }
    }
}
