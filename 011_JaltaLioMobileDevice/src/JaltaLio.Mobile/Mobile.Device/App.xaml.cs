/*
 * Sets up the Prism app at startup: once the UI is built, it resolves services from the container,
 * routes errors to the log service, picks the telemetry logging level from stored preferences, and
 * then opens the login page.
 */
using System;
using Prism.DryIoc;
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.Application.Core.Constants;
using Xamarin.Essentials;

namespace JaltaLio.Mobile
{
    public partial class App : PrismApplication
    {

        #region -- Overrides --

        protected override async void OnInitialized()
        {
            InitializeComponent();

            this._commandsBus = Container.Resolve<ICommandsBus>();

            var logger = Container.Resolve<ILogService>();
            Action<Exception> logAction = (ex) => logger.LogError(ex, LoggingMessages.Error.csSafeFireAndForgetException, "OnInitialized");
            // Installs the logging delegate as the TPLExtensions default exception handler, with
            // "OnInitialized" as the context of each entry.
            TPLExtensions.SetDefaultExceptionHandling(ref logAction);

            var telemetryService = Container.Resolve<ITelemetryService>();
            var preferences = Container.Resolve<IApplicationPreferences>();
            var navigationService = Container.Resolve<IApplicationNavigationService>();

            // On the first launch of each new build, telemetry is switched off, so the check below
            // always chooses regular logging on that launch.
            if (VersionTracking.IsFirstLaunchForCurrentBuild)
                preferences.EnableTelemetry = false;

            if (preferences.EnableTelemetry)
                telemetryService.EnableAdvancedLogging();
            else
                telemetryService.EnableRegularLogging();

            // Navigation runs only after the logging mode is chosen.
            await navigationService.ToLogin(true);
        }
        #endregion
    }
}
