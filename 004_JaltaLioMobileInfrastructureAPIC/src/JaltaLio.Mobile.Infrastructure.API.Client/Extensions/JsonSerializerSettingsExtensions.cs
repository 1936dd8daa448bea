/*
 * Mutates the given Newtonsoft settings in place, installing the order-type binder and contract
 * resolver from JsonSerializerSettingsHelper and replacing any binder or resolver already set.
 */
using Newtonsoft.Json;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Extensions
{
    public static class JsonSerializerSettingsExtensions
    {
        public static void AddSerializationSettings(this JsonSerializerSettings jsonSerializerSettings)
        {
            jsonSerializerSettings.SerializationBinder = JsonSerializerSettingsHelper.BuildCustomBinder();
            jsonSerializerSettings.ContractResolver = JsonSerializerSettingsHelper.BuildCustomResolver();
        }
    }
}
