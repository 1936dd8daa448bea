/*
 * Pairs a numeric serial number with its EPC string.
 */
namespace JaltaLio.Mobile.Infrastructure.API.Client.Models.Tags
{
    public class TagGenResponseModel
    {
        public int SerialNumber { get; set; }

        public string Epc { get; set; }
    }
}
