/*
 * Bundles inventory tags with an inventory status and a count.
 */
using JaltaLio.Constant.Enums.Inventories;
using System.Collections.Generic;

namespace JaltaLio.API.Models.Inventory
{
    public class InventoryTagsResponse
    {
        public List<TagModel> Tags { get; set; }

        public InventoryStatus Status { get; set; }
        public int Count { get; set; }

        /// <summary>
        /// Starts Tags as an empty list rather than null.
        /// </summary>
        public InventoryTagsResponse()
        {
            Tags = new List<TagModel>();
        }
    }
}
