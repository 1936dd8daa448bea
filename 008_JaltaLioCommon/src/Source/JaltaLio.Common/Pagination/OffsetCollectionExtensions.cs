/*
 * Materialises a sequence into an OffsetCollection with the given offset.
 */
using System.Collections.Generic;
using System.Linq;

namespace JaltaLio.Common.Pagination
{
    public static class OffsetCollectionExtensions
    {
        public static OffsetCollection<T> ToOffsetCollection<T>(this IEnumerable<T> enumerable, int offset, int totalCount)
        {
            return new OffsetCollection<T>(enumerable.ToList(), offset, totalCount);
        }

        /// <summary>
        /// The total is the number of items materialised: a 7-item sequence gives TotalCount 7.
        /// </summary>
        public static OffsetCollection<T> ToOffsetCollection<T>(this IEnumerable<T> enumerable, int offset)
        {
            var list = enumerable.ToList();
            return new OffsetCollection<T>(list, offset, list.Count);
        }
    }
}
