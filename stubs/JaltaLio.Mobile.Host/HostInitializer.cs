// Stand-in for the Android head's AndroidInitializer (010, MainActivity.cs): registers the portable reader classes the
// project has and, for the Android-only services, plain device stand-ins (each below says what it stands in for).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Sleep;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Models.Reader;
using JaltaLio.Mobile.LocalDb;
using JaltaLio.Mobile.Presentation.Contracts;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Reader.Services;
using Prism;
using Prism.Ioc;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Host
{
    public class HostInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry container)
        {
            container.RegisterSingleton<IBluetoothService, BluetoothService>();
            container.RegisterSingleton<ISleepMode, SleepMode>();
            container.RegisterSingleton<IToneGenerator, ToneGenerator>();
            container.RegisterSingleton<IKeyboardService, KeyboardService>();
            container.RegisterSingleton<IRendererResolver, RendererResolver>();
            container.RegisterSingleton<IReaderAutoReconnectHandler, ReaderAutoReconnectHandler>();
            // One ReaderInitializer serves both interfaces (AndroidReaderInitializer did the same on Android).
            container.RegisterSingleton<ReaderInitializer>();
            container.RegisterSingleton<IReaderInitializer>(c => c.Resolve<ReaderInitializer>());
            container.RegisterSingleton<IReaderTerminator>(c => c.Resolve<ReaderInitializer>());
            container.RegisterSingleton<ILocalDbFilesManager, LocalDbFilesManager>();
        }
    }

    /// Stand-in for the Android BluetoothService: Bluetooth is on and access is granted; opening the settings is printed.
    public class BluetoothService : IBluetoothService
    {
        public Task<BluetoothStateInfo> CheckBluetoothStateAsync() => Task.FromResult(new BluetoothStateInfo(true, true, false));
        public void OpenBluetoothSettings() => Console.WriteLine("[device] Bluetooth settings opened");
    }

    /// Stand-in for the Android SleepMode (keeps the screen awake or not): there is no screen to keep awake.
    public class SleepMode : ISleepMode
    {
        public void SetSleepMode(NativeSleepMode mode) { }
    }

    /// Stand-in for the Android ToneGenerator (the seek page's beep): silent.
    public class ToneGenerator : IToneGenerator
    {
        public bool StartTestTone(double frequency) => true;
        public bool StopTestTone() => true;
        public bool Suspend() => true;
        public bool Resume() => true;
        public void Release() { }
    }

    /// Stand-in for the Android KeyboardService: there is no soft keyboard.
    public class KeyboardService : IKeyboardService
    {
        public void SetKeyboardResizeType(BindableObject bindableObject, KeyboardResizeType keyboardResizeType) { }
        public void HideKeyboard() { }
    }

    /// Stand-in for AndroidRendererResolver: every element has a renderer.
    public class RendererResolver : IRendererResolver
    {
        public bool HasRenderer(VisualElement element) => true;
    }

    /// Stand-in for the Android LocalDbFilesManager: the *.db files of the app data folder; "external storage" is its
    /// subfolder "external".
    public class LocalDbFilesManager : ILocalDbFilesManager
    {
        public IList<string> GetLocalDbFilesPaths() => Directory.GetFiles(DbUtils.DbFolder, "*.db").OrderBy(p => p).ToList();

        public void CopyLocalDbFilesToExternalStorage()
        {
            var target = Directory.CreateDirectory(Path.Combine(DbUtils.DbFolder, "external")).FullName;
            foreach (var path in GetLocalDbFilesPaths())
                File.Copy(path, Path.Combine(target, Path.GetFileName(path)), true);
        }
    }
}
