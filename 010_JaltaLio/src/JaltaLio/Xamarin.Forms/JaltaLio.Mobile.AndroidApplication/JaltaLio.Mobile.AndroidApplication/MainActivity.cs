/*
 * Hosts the Xamarin.Forms app as the single Android activity and ties platform services to its
 * lifecycle. OnCreate attaches global exception handlers, initializes the plugin libraries, and
 * launches the JuceActivity with the package's install and data paths. It then builds the Prism
 * App with AndroidInitializer's platform registrations and loads it. Pause, resume and destroy are
 * forwarded to Api and the JuceActivity, and pause and resume are also broadcast through
 * MessagingCenter. AndroidInitializer supplies the Android implementations of services that the
 * shared code resolves from the container.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using FFImageLoading.Forms.Platform;
using Plugin.CurrentActivity;
using Plugin.Fingerprint;
using Prism;
using Prism.Ioc;
using Rg.Plugins.Popup;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.AndroidApplication.Messages;
using JaltaLio.Mobile.AndroidApplication.Services;
using JaltaLio.Mobile.AndroidApplication.Services.Bluetooth;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using VConfiguration = Android.Content.Res.Configuration;
using VResources = Android.Content.Res.Resources;
using Application = Android.App.Application;

namespace JaltaLio.Mobile.AndroidApplication
{
    /// <summary>
    /// MainActivity
    /// </summary>
    [Activity(Label = "JaltaLio",
        Theme = "@style/MainTheme",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        private const float csMaximumFontSizeScaling = 1.1f;
        private const double csMaximiumScalledDensity = 2.75;

        /// <summary>
        /// Created in OnCreate and then suspended, resumed and quit from the matching lifecycle
        /// callbacks, so those callbacks assume OnCreate has already run.
        /// </summary>
        private JuceActivity _juceActivity;
        private App _application;

        protected override void OnCreate(Bundle bundle)
        {
            // Handlers are attached before any other setup so that failures during the rest of
            // OnCreate are also reported.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;
            Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironmentOnUnhandledException;

            CrossFingerprint.SetCurrentActivityResolver(() => CrossCurrentActivity.Current.Activity);

            // These layout resources must be set before base.OnCreate, which reads them when it
            // builds the Forms activity.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            // Plugin initialization needs the activity state created by base.OnCreate, and
            // Forms.Init must come before App is constructed and Application.Current is used.
            Platform.Init(this, bundle); // added for Xamarin.Essentials
            Popup.Init(this);
            CachedImageRenderer.Init(false);
            KeyboardService.Init(this);

            Forms.Init(this, bundle);
            CrossCurrentActivity.Current.Init(this, bundle);

            PackageManager? pm = PackageManager;
            // The install APK path and the private data directory go to the JuceActivity; if the
            // package info cannot be read, both arguments are null.
            ApplicationInfo? appInfo = pm?.GetApplicationInfo(PackageName, PackageInfoFlags.Activities);
            _juceActivity = new JuceActivity();
            _juceActivity.LaunchApp(appInfo?.PublicSourceDir, appInfo?.DataDir);

            // API levels above 30 require runtime grants for Bluetooth connect and scan, so the
            // request is made only there.
            if ((int) Build.VERSION.SdkInt > 30)
            {
                RequestPermissions();
            }

            _application = new App(new AndroidInitializer());

            // Application.Current is the App just constructed; the soft keyboard resizes the
            // window instead of panning it.
            Xamarin.Forms.Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>()
                .UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);

            // Compares the configured density bucket with the screen's physical horizontal dpi;
            // for example 480 / 400 gives 1.2, which is flagged as high density, while 420 / 440
            // gives about 0.95, which is not.
            var relativeDensity = BaseContext.Resources.Configuration.DensityDpi / BaseContext.Resources.DisplayMetrics.Xdpi;
            var isHighScalledDensity = relativeDensity > 1.0;
            // Resolution relies on the Prism container that is set up while App is constructed, so
            // this must stay after that line.
            IEssentialsService essentialsService = IContainerProviderExtensions.Resolve<IEssentialsService>(ContainerLocator.Current);
            essentialsService.IsHighScalledDensity = isHighScalledDensity;

            LoadApplication(_application);
        }

        /// <summary>
        /// Builds resources from a default configuration rather than the device's, so user settings
        /// such as font scale are reset to their defaults whenever the activity's resources are
        /// read. From API 25 on, a configuration context is created; older versions update the base
        /// resources in place.
        /// </summary>
        public override VResources Resources
        {
            get
            {
                VResources? resources = base.Resources;
                VConfiguration? config = new VConfiguration();
                config.SetToDefaults();

                if (Build.VERSION.SdkInt >= BuildVersionCodes.NMr1)
                {
                    Android.Content.Context? context = CreateConfigurationContext(config);
                    return context.Resources;
                }

                resources.UpdateConfiguration(config, resources.DisplayMetrics);
                return resources;
            }
        }

        private void DisableFontScaling()
        {
            var config = BaseContext.Resources.Configuration;
            var metrics = BaseContext.Resources.DisplayMetrics;

            config.FontScale = config.FontScale > csMaximumFontSizeScaling ? csMaximumFontSizeScaling : config.FontScale;
            metrics.ScaledDensity = config.FontScale * (Android.Util.DisplayMetrics.DensityDeviceStable / 160f);
            metrics.DensityDpi = Android.Util.DisplayMetricsDensity.Medium;

            config.DensityDpi = 160;
            BaseContext.Resources.DisplayMetrics.SetTo(metrics);

            BaseContext.CreateConfigurationContext(config);
        }

        private void RequestPermissions()
        {
            var suggestPermissions = new[]
            {
                Android.Manifest.Permission.Bluetooth,
                Android.Manifest.Permission.BluetoothConnect,
                Android.Manifest.Permission.BluetoothScan
            };

            // Request code 100 identifies this request when the result comes back through
            // OnRequestPermissionsResult.
            const int requestBluetoothPermissions = 100;
            var b = ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.Bluetooth);
            var bc = ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.BluetoothConnect);
            var bs = ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.BluetoothScan);
            if (b != Permission.Denied || bc != Permission.Denied || bs == Permission.Denied)
            {
                ActivityCompat.RequestPermissions(this, suggestPermissions , requestBluetoothPermissions);
            }
        }

        private void AndroidEnvironmentOnUnhandledException(object sender,
            Android.Runtime.RaiseThrowableEventArgs e)
        {
            // Marking the throwable handled keeps the Android runtime from applying its default
            // handling after it has been logged.
            _application.LogUnhandledExceptionsAndTerminateReader(e.Exception);
            e.Handled = true;
        }

        private void TaskSchedulerOnUnobservedTaskException(object sender,
            UnobservedTaskExceptionEventArgs e)
        {
            // Unobserved task faults are only logged quietly, unlike the other two handlers, and
            // are marked observed.
            _application.QuietLogErrorCodeForException(e.Exception);
            e.SetObserved();
        }

        private void CurrentDomainOnUnhandledException(object sender,
            System.UnhandledExceptionEventArgs e)
        {
            // ExceptionObject can be any object; only Exception instances are logged.
            if (e.ExceptionObject is Exception exception)
            {
                _application.LogUnhandledExceptionsAndTerminateReader(exception);
            }
        }

        protected override void OnDestroy()
        {
            // Api and the JUCE side are released before the base teardown.
            Api.Release();
            _juceActivity.QuitApp();
            base.OnDestroy();
            Lifecycle?.Dispose();
        }

        protected override void OnPause()
        {
            // The pause message is sent before suspending, while OnResume resumes first and
            // broadcasts last, so subscribers see the services active in both cases.
            MessagingCenter.Send(new AndroidSleep(), AndroidMessageKeys.OnPause.ToString());
            Api.Suspend();
            _juceActivity.SuspendApp();
            base.OnPause();
        }

        public override void
            OnRequestPermissionsResult(
                int requestCode,
                string[] permissions,
                [Android.Runtime.GeneratedEnum] Permission[] grantResults)
        {
            // Forwarded so that Xamarin.Essentials permission requests complete as well as this
            // activity's own.
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnResume()
        {
            Api.Resume();
            _juceActivity.ResumeApp();
            base.OnResume();
            MessagingCenter.Send(new AndroidResume(), AndroidMessageKeys.OnResume.ToString());
        }

        /// <summary>
        /// Opened popup can be closed by back button on Xamarin
        /// </summary>
        public override void OnBackPressed() => Popup.SendBackPressed(() => base.OnBackPressed());
    }

    /// <summary>
    /// AndroidInitializer
    /// </summary>
    public class AndroidInitializer : IPlatformInitializer
    {
        /// <summary>
        /// Called by Prism while App is constructed; each service is registered as a singleton, and
        /// AndroidReaderInitializer is registered under both the reader initializer and reader
        /// terminator interfaces.
        /// </summary>
        public void RegisterTypes(IContainerRegistry container)
        {
            // Register any Android specific implementations here
            container.RegisterSingleton<IBluetoothService, BluetoothService>();
            container.RegisterSingleton<Application.Contracts.Services.Sleep.ISleepMode, SleepMode>();
            container.RegisterSingleton<IToneGenerator, ToneGenerator>();
            container.RegisterSingleton<IKeyboardService, KeyboardService>();
            container.RegisterSingleton<Presentation.Contracts.IRendererResolver, AndroidRendererResolver>();
            container.RegisterSingleton<Reader.Interfaces.IReaderAutoReconnectHandler, ReaderAutoReconnectHandlerStub>();
            container.RegisterSingleton<Reader.Interfaces.IReaderInitializer, AndroidReaderInitializer>();
            container.RegisterSingleton<Reader.Interfaces.IReaderTerminator, AndroidReaderInitializer>();
            container.RegisterSingleton<ILocalDbFilesManager, LocalDbFilesManager>();
        }
    }
}
