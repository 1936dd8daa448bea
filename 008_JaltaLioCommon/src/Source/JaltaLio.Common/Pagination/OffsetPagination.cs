/*
 * Immutable offset and take pair with two shared presets.
 */
namespace JaltaLio.Common.Pagination
{
    public class OffsetPagination
    {
        /// <summary>
        /// First 100 items.
        /// </summary>
        public static OffsetPagination Default { get; } = new OffsetPagination(0, 100);

        /// <summary>
        /// int.MaxValue take means effectively no limit.
        /// </summary>
        public static OffsetPagination None { get; } = new OffsetPagination(0, int.MaxValue);

        public OffsetPagination(int offset, int take)
        {
            Offset = offset;
            Take = take;
        }

        public int Offset { get; }

        public int Take { get; }
    }
}
