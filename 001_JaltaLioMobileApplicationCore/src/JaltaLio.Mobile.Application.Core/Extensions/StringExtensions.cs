namespace JaltaLio.Mobile.Application.Core.Extensions
{
    public static class StringExtensions
    {
        public static string AsDeviceSharedRes(this string str)
        {
            return $"JaltaLio.Mobile.Device.Resources.{str}";
        }
    }
}
