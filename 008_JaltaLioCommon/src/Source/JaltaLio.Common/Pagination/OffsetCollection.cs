/*
 * Read-only page of items that also records the offset of the first item and the total item count.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JaltaLio.Common.Pagination
{
    public class OffsetCollection<T> : ReadOnlyCollection<T>
    {
        /// <summary>
        /// Leaves Offset and TotalCount at 0, matching the empty list.
        /// </summary>
        public OffsetCollection() : base(new List<T>())
        { }

        public OffsetCollection(IList<T> list, int offset, int totalCount) : base(list)
        {
            Offset = offset;
            TotalCount = totalCount;
        }

        public int Offset { get; }

        public int TotalCount { get; }
    }
}
