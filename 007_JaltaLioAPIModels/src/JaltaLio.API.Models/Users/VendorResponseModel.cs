using System.Collections.Generic;
using Newtonsoft.Json;

namespace JaltaLio.API.Models.Users
{
    /// <summary>
    /// Represents vendor response model
    /// </summary>
    public class VendorResponseModel
    {
        /// <summary>
        /// Vendor identifier
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Vendor name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Vendor locations response model
        /// </summary>
        [JsonProperty("locations")]
        public List<LocationResponseModel> Locations { get; set; }

        /// <summary>
        /// Vendor abbreviation
        /// </summary>
        [JsonProperty("abbreviation")]
        public string Abbreviation { get; set; }

        /// <summary>
        /// Roadshow supoort
        /// </summary>
        [JsonProperty("roadshowSupport")]
        public bool RoadshowSupport { get; set; }

        /// <summary>
        /// Company prefixes list
        /// </summary>
        [JsonProperty("companyPrefixes")]
        public List<CompanyPrefixesByVendorResponseModel> CompanyPrefixes { get; set; }

        /// <summary>
        /// Vendor model constructor
        /// </summary>
        public VendorResponseModel()
        {
            // Starts empty so a vendor with no locations serializes as an empty array rather than
            // null. The setter can still replace it.
            Locations = new List<LocationResponseModel>();
            // Same rule for company prefixes: a vendor with none serializes as an empty list, not
            // null.
            CompanyPrefixes = new List<CompanyPrefixesByVendorResponseModel>();
        }
    }
}
