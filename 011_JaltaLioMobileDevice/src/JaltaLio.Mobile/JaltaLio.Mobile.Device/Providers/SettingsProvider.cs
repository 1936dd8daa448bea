/*
 * Builds AppSettings by reading the embedded "config.json" resource from the assembly that
 * contains App, using a shared helper.
 */
using JaltaLio.Common.Helpers;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Models.Settings;

namespace JaltaLio.Mobile.Device.Providers
{
    internal class SettingsProvider : ISettingsProvider
    {
        #region -- Public methods --
        
        public AppSettings Get()
        {
            return AssemblyHelper.ReadModelFromResourceFile<AppSettings>(
                "JaltaLio.Mobile.Device.config.json", typeof(App).Assembly);
        }
        
        #endregion
    }
}
