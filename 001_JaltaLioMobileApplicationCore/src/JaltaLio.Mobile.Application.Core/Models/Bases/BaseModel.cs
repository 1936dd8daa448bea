/*
 * Base request model carrying the session and launch session identifiers.
 */
namespace JaltaLio.Mobile.Application.Core.Models.Bases
{
    public class BaseModel
    {
        public string SessionId { get; set; }

        public string LaunchSessionId { get; set; }
    }
}
