/*
 * Keeps a location as three nullable ids, one per kind.
 */
namespace JaltaLio.Common
{
    public class OldLocationIdentifier
    {
        public int? DcId { get; set; }
        public int? SupplierId { get; set; }
        public int? StoreId { get; set; }

        /// <summary>
        /// True only when all three ids are null; an id of zero still counts as set.
        /// </summary>
        public bool Empty
        {
            get => DcId == null && StoreId == null && SupplierId == null;
        }
    }
}
