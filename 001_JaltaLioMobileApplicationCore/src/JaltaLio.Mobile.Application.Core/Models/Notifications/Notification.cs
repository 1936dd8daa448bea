/*
 * Holds a message string, passed to the constructor, in a private property.
 */
namespace JaltaLio.Mobile.Application.Core.Models.Notifications
{
    public class Notification
    {
        public Notification(string message)
        {
            Message = message;
        }

        private string Message { get; }
    }
}
