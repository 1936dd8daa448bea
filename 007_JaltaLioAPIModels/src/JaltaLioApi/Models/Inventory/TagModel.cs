/*
 * Adds to the base tag a modification timestamp named ModifiedDate.
 */
using Newtonsoft.Json;
using System;

namespace JaltaLio.API.Models.Inventory
{
    public class TagModel : TagModelBase
    {
        [JsonProperty("ModifiedDate")]
        public DateTime ModifiedDate { get; set; }
    }
}
