/*
 * Lists the device platforms the runtime can report, with Undefined first.
 */
namespace JaltaLio.Mobile.Application.Core.Enums
{
    public enum RuntimeDevicePlatform
    {
        Undefined,
        iOS,
        Android,
        WindowsPhone
    }
}
