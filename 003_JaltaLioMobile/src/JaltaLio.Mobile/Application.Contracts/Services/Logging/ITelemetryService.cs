/*
 * Declares two switches, one for regular logging and one for advanced logging.
 */
namespace JaltaLio.Mobile.Application.Contracts.Services.Logging
{
    public interface ITelemetryService
    {
        void EnableRegularLogging();

        void EnableAdvancedLogging();
    }
}
