/*
 * Client platform codes start at 1, so a zero value matches no member.
 */
namespace JaltaLio.Constant.Enums
{
    public enum MobileClients
    {
        Androd = 1,
        Ios = 2,
        Windows = 3,
        Xamarin = 4
    }
}
