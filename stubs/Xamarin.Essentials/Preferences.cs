// Stand-in for Xamarin.Essentials (not served here): Preferences kept in a JSON file in the app data folder
// ($JALTALIO_DATA, else LocalApplicationData/JaltaLio), and VersionTracking kept in the same preferences.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly object Sync = new object();
        private static Dictionary<string, string> _values;

        public static string FilePath => Path.Combine(
            Environment.GetEnvironmentVariable("JALTALIO_DATA") is { Length: > 0 } dir ? dir
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "JaltaLio"),
            "preferences.json");

        public static string Get(string key, string defaultValue) => Read(key, defaultValue, s => s);
        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue, bool.Parse);
        public static int Get(string key, int defaultValue) => Read(key, defaultValue, s => int.Parse(s, CultureInfo.InvariantCulture));
        public static DateTime Get(string key, DateTime defaultValue) => Read(key, defaultValue, s => DateTime.FromBinary(long.Parse(s, CultureInfo.InvariantCulture)));

        public static void Set(string key, string value) => Write(key, value);
        public static void Set(string key, bool value) => Write(key, value.ToString());
        public static void Set(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));
        public static void Set(string key, DateTime value) => Write(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));

        private static T Read<T>(string key, T defaultValue, Func<string, T> parse)
        {
            lock (Sync)
                return Load().TryGetValue(key, out var s) && s != null ? parse(s) : defaultValue;
        }

        private static void Write(string key, string value)
        {
            lock (Sync)
            {
                if (value == null) Load().Remove(key); else Load()[key] = value;
                Save();
            }
        }

        private static Dictionary<string, string> Load()
        {
            // The file is read only on first access and then kept in memory, so later changes to
            // it from outside this process are not seen, whereas Xamarin.Essentials reads the
            // platform store on each Get.
            if (_values == null)
                _values = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, string>();
            return _values;
        }

        private static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(_values));
        }
    }

    public static class VersionTracking
    {
        /// <summary>
        /// These lists live in the default preferences file under these keys, while
        /// Xamarin.Essentials keeps them in a separate preferences store.
        /// </summary>
        private const string VersionsKey = "VersionTracking.Versions";
        private const string BuildsKey = "VersionTracking.Builds";
        private static bool _tracked;

        public static bool IsFirstLaunchForCurrentVersion { get { Track(); return _firstVersion; } }
        public static bool IsFirstLaunchForCurrentBuild { get { Track(); return _firstBuild; } }
        public static string CurrentVersion => AppInfo.VersionString;
        public static string CurrentBuild => AppInfo.BuildString;

        private static bool _firstVersion, _firstBuild;

        public static void Track()
        {
            if (_tracked) return;
            _tracked = true;
            var versions = Preferences.Get(VersionsKey, "").Split('|', StringSplitOptions.RemoveEmptyEntries).ToList();
            var builds = Preferences.Get(BuildsKey, "").Split('|', StringSplitOptions.RemoveEmptyEntries).ToList();
            _firstVersion = !versions.Contains(CurrentVersion);
            _firstBuild = !builds.Contains(CurrentBuild);
            if (_firstVersion) Preferences.Set(VersionsKey, string.Join("|", versions.Append(CurrentVersion)));
            if (_firstBuild) Preferences.Set(BuildsKey, string.Join("|", builds.Append(CurrentBuild)));
        }
    }
}
