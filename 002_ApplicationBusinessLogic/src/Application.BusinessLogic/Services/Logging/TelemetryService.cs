/*
 * Switches the injected Serilog level switch between Verbose, which lets every event through, and
 * Warning, which drops events below warning level. Loggers built on the same switch follow the new
 * level at once.
 */
using Serilog.Core;
using Serilog.Events;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Logging
{
    internal class TelemetryService : ITelemetryService
    {
        private readonly LoggingLevelSwitch _loggingLevelSwitch;

        public TelemetryService(LoggingLevelSwitch loggingLevelSwitch)
        {
            _loggingLevelSwitch = loggingLevelSwitch;
        }

        public void EnableAdvancedLogging()
        {
            _loggingLevelSwitch.MinimumLevel = LogEventLevel.Verbose;
        }

        public void EnableRegularLogging()
        {
            _loggingLevelSwitch.MinimumLevel = LogEventLevel.Warning;
        }
    }
}
