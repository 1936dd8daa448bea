/*
 * Looks up a localized string for a key in the app resources and returns the key itself when no
 * entry exists.
 */
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Device.Resx;

namespace JaltaLio.Mobile.Device.Services
{
    class TranslationService : ITranslationService
    {
        public string Translate(string key)
        {
            return AppRes.ResourceManager.GetString(key) ?? key;
        }
    }
}
