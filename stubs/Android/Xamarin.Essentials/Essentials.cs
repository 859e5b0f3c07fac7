// Stand-in for the platform part of Xamarin.Essentials (its package throws off a phone): the
// secure storage keeps its values in the app's own folder, the display is the stand-in's, and the
// connectivity is that of a phone with no network.
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly object ms_sync = new object();
        static string _File => Path.Combine(Android.Content.AppFolders.Root, "files", "secure_storage.json");

        /// <summary>
        /// Values are kept as plain JSON in the app's files folder, unlike Xamarin.Essentials,
        /// which encrypts them with an Android keystore key.
        /// </summary>
        static Dictionary<string, string> _Load() =>
            File.Exists(_File)
                ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_File))
                : new Dictionary<string, string>();

        public static Task<string> GetAsync(string key)
        {
            lock (ms_sync) return Task.FromResult(_Load().TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            lock (ms_sync)
            {
                var values = _Load();
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(_File));
                File.WriteAllText(_File, System.Text.Json.JsonSerializer.Serialize(values));
            }
            return Task.CompletedTask;
        }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo
        {
            get
            {
                var metrics = Android.App.Application.Context?.Resources.DisplayMetrics ?? new Android.Util.DisplayMetrics();
                return new DisplayInfo(metrics.WidthPixels, metrics.HeightPixels, metrics.Density);
            }
        }
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }

    public enum ConnectionProfile { Unknown = 0, Bluetooth = 1, Cellular = 2, Ethernet = 3, WiFi = 4 }

    public static class Connectivity
    {
        /// <summary>
        /// This stub always reports no network and no connection profiles, unlike
        /// Xamarin.Essentials, which reads the device's current connection.
        /// </summary>
        public static NetworkAccess NetworkAccess => NetworkAccess.None;
        public static IEnumerable<ConnectionProfile> ConnectionProfiles => new ConnectionProfile[0];
    }
}
