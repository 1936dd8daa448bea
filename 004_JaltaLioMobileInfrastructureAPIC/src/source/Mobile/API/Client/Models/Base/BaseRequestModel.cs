/*
 * Holds the two session ids that the derived request models carry.
 */
namespace JaltaLio.Mobile.Infrastructure.API.Client.Models.Base
{
    public class BaseRequestModel
    {
        public string SessionId { get; set; }

        public string LaunchSessionId { get; set; }
    }
}
