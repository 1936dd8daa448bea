// Stand-in for Xamarin.Essentials SecureStorage (not served here): a phone keeps these values in its keystore; with no device
// here they are kept in a file of their own, securestorage.json, beside the preferences and never among them.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        private static readonly object Sync = new object();

        private static string FilePath => Path.Combine(Path.GetDirectoryName(Preferences.FilePath), "securestorage.json");

        public static Task<string> GetAsync(string key)
        {
            lock (Sync)
                return Task.FromResult(Load().TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            lock (Sync)
            {
                var values = Load();
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
            return Task.CompletedTask;
        }

        private static Dictionary<string, string> Load() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();
    }
}
