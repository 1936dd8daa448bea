/*
 * Builds a Serilog pipeline that stamps each event with fixed device and build values plus the
 * changing user session, sends events to a Seq server, and registers the result in the Prism
 * container as the Microsoft ILogger.
 */
using Microsoft.Extensions.Logging;
using Prism.Ioc;
using Serilog;
using Serilog.Core;
using Serilog.Extensions.Logging;

namespace JaltaLio.Mobile.Logger
{
    public static class LoggerRegistrationExtensions
    {
        /// <summary>
        /// Registers the application logger (ILogger), sending events to Seq with the device, build and session properties.
        /// </summary>
        public static void AddLogger(
            this IContainerRegistry containerRegistry,
            string seqServerAddress,
            object deviceProperties,
            string appCenterSecrets,
            string applicationProfile,
            string platform,
            string version,
            string sessionId)
        {
            // Registered below, so code that resolves it can raise or lower the minimum level
            // while the app runs.
            var levelSwitch = new LoggingLevelSwitch();
            var userSession = new UserSession();

            // Passing null for controlLevelSwitch keeps the Seq server from changing the level;
            // only the local switch controls it.
            var serilogLogger = new LoggerConfiguration()
                .MinimumLevel.ControlledBy(levelSwitch)
                .Enrich.With(userSession)
                .Enrich.WithProperty("Device", deviceProperties, destructureObjects: true)
                .Enrich.WithProperty("ApplicationProfile", applicationProfile)
                .Enrich.WithProperty("Platform", platform)
                .Enrich.WithProperty("Version", version)
                .Enrich.WithProperty("LaunchSessionId", sessionId)
                .WriteTo.Seq(seqServerAddress, controlLevelSwitch: null)
                .CreateLogger();

            // The true argument makes the factory dispose the Serilog logger when the factory
            // itself is disposed.
            var logger = new SerilogLoggerFactory(serilogLogger, true).CreateLogger("JaltaLio.Mobile");

            containerRegistry.RegisterInstance(levelSwitch);
            containerRegistry.RegisterInstance(userSession);
            containerRegistry.RegisterInstance<Microsoft.Extensions.Logging.ILogger>(logger);
        }
    }
}
