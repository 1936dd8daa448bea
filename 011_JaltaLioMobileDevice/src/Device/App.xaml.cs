/*
 * Acts as the Prism application root: it lists the feature modules that populate the DryIoc
 * container and answers lifecycle events by resolving services from that container on demand.
 * Sleep and resume are broadcast as messages and logged, and resume also restores the reader and
 * issues a resume command. The unhandled-exception path stops the reader, logs the exception under
 * a fresh error code and shows that same code to the user, so the alert and the log entry can be
 * matched.
 */
using System;
using Prism;
using Prism.DryIoc;
using Prism.Ioc;
using Prism.Modularity;
using JaltaLio.Mobile.Infrastructure.API.Client;
using JaltaLio.Mobile.Device;
using JaltaLio.Mobile.Device.ViewModels;
using JaltaLio.Mobile.Device.Views;
using JaltaLio.Mobile.Models.Messages;
using JaltaLio.Mobile.Reader;
using JaltaLio.Mobile.Reader.Interfaces;
using Prism.Navigation;
using JaltaLio.Mobile.Presentation.Core.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.LocalDb;
using Xamarin.Essentials;
using Xamarin.Forms;
using JaltaLio.Mobile.Application.BusinessLogic;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Messages;
using JaltaLio.Mobile.Presentation.Core;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Messages;

namespace JaltaLio.Mobile
{
    public partial class App : PrismApplication
    {
        private ICommandsBus _commandsBus;

        public App(IPlatformInitializer initializer) : base(initializer)
        {
            // Records the current app version and build with Xamarin.Essentials at startup, so
            // later version-tracking queries have data.
            VersionTracking.Track();
        }

        public void LogUnhandledExceptionsAndTerminateReader(Exception exception)
        {
            // The reader is terminated before logging and alerting, so it is shut down even if a
            // later step throws.
            var readerTerminator = Container.Resolve<IReaderTerminator>();
            readerTerminator.Terminate(exception);
            var errorCode = QuietLogErrorCodeForException(exception);
            var alertService = Container.Resolve<IAlertService>();
            alertService.Show("Unexpected error occured. Please contact support@vendor.example, your error code is " + errorCode, null);
        }

        public string QuietLogErrorCodeForException(Exception exception)
        {
            // The code is random, not derived from the exception: a new GUID's 32-digit hex text
            // is hashed and the int is printed in hex, giving at most 8 characters.
            var errorCode = Guid.NewGuid().ToString("N").GetHashCode().ToString("X");
            var logService = Container.Resolve<ILogService>();
            logService.LogCritical(exception, LoggingMessages.Critical.csUnhandledExceptionWithErrorCode, errorCode, nameof(QuietLogErrorCodeForException));
            return errorCode;
        }

        protected override void OnSleep()
        {
            var messagingService = Container.Resolve<IMessagingService>();
            // Subscribers receive the sleep notice before the base handler runs.
            messagingService.Send(new SleepSource(), AppMessagesKey.Sleep.ToString());
            var logService = Container.Resolve<ILogService>();
            logService.LogInformation(LoggingMessages.Information.csApplicationOnSleep);
            base.OnSleep();
        }

        protected override void OnResume()
        {
            base.OnResume();
            var readerInitializer = Container.Resolve<IReaderInitializer>();
            // Restore runs without being awaited, so the resume message, log entry and command
            // below may go out while it is still in progress.
            readerInitializer.RestoreAsync().SafeFireAndForget();
            var messagingService = Container.Resolve<IMessagingService>();
            messagingService.Send(new ResumeSource(), AppMessagesKey.Resume.ToString());
            var logService = Container.Resolve<ILogService>();
            logService.LogInformation(LoggingMessages.Information.csApplicationOnResume);
            _commandsBus.SendCommand(enCommand.OnApplicationResume, null);
        }
        protected override void OnStart()
        {
            base.OnStart();
            var logService = Container.Resolve<ILogService>();
            logService.LogInformation(LoggingMessages.Information.csApplicationOnStart);
        }

        /// <summary>
        /// Nothing is registered here; every service resolved above has to come from the modules
        /// added in the catalog.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {}

        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            // Modules are added in the order listed.
            moduleCatalog.AddModule<ApiClientModule>();
            moduleCatalog.AddModule<ReaderModule>();
            moduleCatalog.AddModule<LocalDBModule>();
            moduleCatalog.AddModule<ApplicationModule>();
            moduleCatalog.AddModule<PresentationModule>();
            moduleCatalog.AddModule<NavigationModule>();
            moduleCatalog.AddModule<StartUpModule>();
        }
    }
}
