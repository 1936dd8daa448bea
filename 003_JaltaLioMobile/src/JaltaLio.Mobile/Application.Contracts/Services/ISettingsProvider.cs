/*
 * Declares one synchronous call that returns the AppSettings model.
 */
using JaltaLio.Mobile.Application.Core.Models.Settings;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface ISettingsProvider
    {
        AppSettings Get();
    }
}
