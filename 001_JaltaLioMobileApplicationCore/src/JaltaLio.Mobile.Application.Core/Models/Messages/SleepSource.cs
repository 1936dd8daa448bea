/*
 * Declares an empty class with no members, fields or behavior.
 */
namespace JaltaLio.Mobile.Models.Messages
{
    public class SleepSource
    {
    }
}
