using System;
using Newtonsoft.Json;
using JaltaLio.Common.Helpers;

namespace JaltaLio.API.Models.Inventory
{
    /// <summary>
    /// Represents inventory tag identifier
    /// </summary>
    public class InventoryTagIdentifier
    {
        /// <summary>
        /// Tag identifier
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Company prefix
        /// </summary>
        [JsonProperty("companyPrefix")]
        public string CompanyPrefix { get; set; }

        /// <summary>
        /// Serial number
        /// </summary>
        [JsonProperty("serialNumber")]
        public long SerialNumber { get; set; }

        /// <summary>
        /// Key
        /// </summary>
        [JsonProperty("key")]
        public string Key { get; set; }

        /// <summary>
        /// Tag serial number
        /// </summary>
        [JsonProperty("sn")]
        public string SN { get; set; }

        /// <summary>
        /// Expiration date
        /// </summary>
        [JsonProperty("expDate")]
        public DateTime? ExpDate { get; set; }

        /// <summary>
        /// Born date
        /// </summary>
        [JsonProperty("bornDate")]
        public DateTime? BornDate { get; set; }

        /// <summary>
        /// Sell by date
        /// </summary>
        [JsonProperty("sellBy")]
        public DateTime? SellBy { get; set; }

        /// <summary>
        /// Lot number
        /// </summary>
        [JsonProperty("lotNumber")]
        public string LotNumber { get; set; }

        /// <summary>
        /// Identifier cost
        /// </summary>
        [JsonProperty("cost")]
        public decimal? Cost { get; set; }

        /// <summary>
        /// Days left before expiration
        /// </summary>
        [JsonProperty("expiry")]
        public int? Expiry => ExpDate.HasValue ? (ExpDate.Value - DateTime.UtcNow.Date).Days : (int?)null;

        /// <summary>
        /// Days since manufacturer
        /// </summary>
        [JsonProperty("age")]
        public int? Age => BornDate.HasValue ? (DateTime.UtcNow.Date - BornDate.Value).Days : (int?)null;

        /// <summary>
        /// Days before sell by date
        /// </summary>
        [JsonProperty("remainingDays")]
        public int? RemainingDays => SellBy.HasValue ? (SellBy.Value - DateTime.UtcNow.Date).Days : (int?)null;

        /// <summary>
        /// Epc
        /// </summary>
        [JsonProperty("epc")]
        public string EPC { get; set; }

        /// <summary>
        /// Identifier item number
        /// </summary>
        [JsonProperty("itemNumber")]
        public string ItemNumber { get; set; }

        /// <summary>
        /// Location identifier
        /// </summary>
        [JsonProperty("locationId")]
        public string LocationId { get; set; }

        /// <summary>
        /// Location name
        /// </summary>
        [JsonProperty("locationName")]
        public string LocationName { get; set; }

        /// <summary>
        /// Mark that identifier is hidden
        /// </summary>
        [JsonProperty("hidden")]
        public bool Hidden { get; set; }

        /// <summary>
        /// Date seen date at vendor location or serve date
        /// </summary>
        [JsonProperty("seenDate")]
        public DateTime? SeenDate { get; set; }

        /// <summary>
        /// Local seen date
        /// </summary>
        [JsonProperty("seenDateLocal")]
        public DateTime? SeenDateLocal { get; set; }

        /// <summary>
        /// Items count in 1 tag
        /// </summary>
        [JsonProperty("items")]
        public int Items { get; set; }

        /// <summary>
        /// Sublocation identifier
        /// </summary>
        [JsonProperty("subLocationId")]
        public int? SubLocationId { get; set; }

        /// <summary>
        /// Sublocation name
        /// </summary>
        [JsonProperty("subLocationName")]
        public string SubLocationName { get; set; }

        /// <summary>
        /// Archive date
        /// </summary>
        [JsonProperty("archivedDate")]
        public DateTime? ArchivedDate { get; set; }

        /// <summary>
        /// Absent date
        /// </summary>
        [JsonProperty("absentDate")]
        public DateTime? AbsentDate { get; set; }

        /// <summary>
        /// Archived date (string)
        /// </summary>
        [JsonProperty("archivedDateString")]
        public string ArchivedDateString => ArchivedDate?.FormatDateTime();

        /// <summary>
        /// Absent date (string)
        /// </summary>
        [JsonProperty("absentDateString")]
        public string AbsentDateString => AbsentDate?.FormatDateTime();

        /// <summary>
        /// Seen date local (string)
        /// </summary>
        [JsonProperty("seenDateLocalString")]
        public string SeenDateLocalString => SeenDateLocal?.FormatDateTime();

        /// <summary>
        /// Supplier identifier
        /// </summary>
        [JsonProperty("supplierId")]
        public int? SupplierId { get; set; }

        /// <summary>
        /// Comment
        /// </summary>
        [JsonProperty("comment")]
        public string Comment { get; set; }

        /// <summary>
        /// Identifies that tag has internal identifiers (Exp/Cost/Sn/etc...)
        /// </summary>
        [JsonProperty("hasIdentifiers")]
        public bool HasIdentifiers => !string.IsNullOrWhiteSpace(SN) || ExpDate.HasValue
                                      || SellBy.HasValue || !string.IsNullOrWhiteSpace(LotNumber)
                                      || Cost.HasValue || !string.IsNullOrWhiteSpace(LocationId);
    }
}
