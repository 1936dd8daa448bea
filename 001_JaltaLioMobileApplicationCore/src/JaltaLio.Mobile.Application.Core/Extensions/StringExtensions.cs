/*
 * Builds resource names under the device Resources namespace and tests whether a string is
 * non-empty, even-length hexadecimal.
 */
namespace JaltaLio.Mobile.Application.Core.Extensions
{
    public static class StringExtensions
    {
        public static string AsDeviceSharedRes(this string str)
        {
            return $"JaltaLio.Mobile.Device.Resources.{str}";
        }

        public static bool IsHex(this string str)
        {
            return !string.IsNullOrEmpty(str) && str.Length % 2 == 0 && System.Linq.Enumerable.All(str, System.Uri.IsHexDigit);
        }
    }
}
