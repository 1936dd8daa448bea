/*
 * Keyword search request with a vendor id and the session and launch session identifiers.
 */
namespace JaltaLio.Mobile.Application.Core.Models.RoadShow
{
    public class SearchParamModel
    {
        public string SessionId { get; set; }

        public string LaunchSessionId { get; set; }

        public int VendorId { get; set; }

        public string Keyword { get; set; }
    }
}
