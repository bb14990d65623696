// Stand-in for Xamarin.Essentials' SecureStorage, FileSystem, DeviceDisplay and ExperimentalFeatures, as
// the phone app calls them (ServerManager, App.xaml.cs, the vCard-sharing view models). Written from the
// app's callers, not from the library's source. The device's storage is a folder: FENNORIX_DEVICE_DIR,
// else "fennorix-device" in the temp folder; SecureStorage keeps its values in securestorage.json there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly object gate = new object();

        static string FilePath => Path.Combine(FileSystem.DeviceDirectory, "securestorage.json");

        public static Task<string> GetAsync(string key)
        {
            lock (gate)
                return Task.FromResult(Load().TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            lock (gate)
            {
                var values = Load();
                values[key] = value;
                Save(values);
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (gate)
            {
                var values = Load();
                if (!values.Remove(key)) return false;
                Save(values);
                return true;
            }
        }

        static Dictionary<string, string> Load() =>
            File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();

        static void Save(Dictionary<string, string> values) =>
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
    }

    public static class FileSystem
    {
        /// <summary>The device's storage folder (FENNORIX_DEVICE_DIR, else a folder under the temp folder).</summary>
        public static string DeviceDirectory
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("FENNORIX_DEVICE_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "fennorix-device");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string CacheDirectory => Directory.CreateDirectory(Path.Combine(DeviceDirectory, "cache")).FullName;
    }

    public struct DisplayInfo
    {
        public DisplayInfo(double width)
        {
            Width = width;
        }

        /// <summary>In pixels.</summary>
        public double Width { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>The screen: a 1080 x 1920 phone unless a test sets another.</summary>
        public static DisplayInfo MainDisplayInfo { get; set; } = new DisplayInfo(1080);
    }

    public static class ExperimentalFeatures
    {
        /// <summary>The features the app has turned on.</summary>
        public static readonly List<string> Enabled = new List<string>();

        public static void Enable(params string[] featureNames)
        {
            lock (Enabled)
                foreach (var name in featureNames)
                    if (!Enabled.Contains(name)) Enabled.Add(name);
        }
    }
}
