// Stand-in for the device's part of Xamarin.Essentials: Preferences kept in a JSON file in a data
// folder (the ESSENTIALS_DATA_DIR environment variable names it, else "data" beside the program),
// Connectivity online unless set otherwise, MainThread running on the caller, FileSystem folders under the data
// folder, AppInfo and DeviceInfo from the running program, and Share, Browser, Launcher,
// PhoneDialer and Clipboard writing what they would do to the console.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly object Lock = new object();
        private static Dictionary<string, string> _values;

        private static string FilePath => Path.Combine(FileSystem.DataRoot, "preferences.json");

        /// <summary>
        /// The values are loaded from the file once, on first use, and then kept in memory, each as
        /// a string. Android's SharedPreferences keeps each value's type. Here a key set as an int
        /// can be read back as a string, and "1.5" read as an int throws FormatException.
        /// </summary>
        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                    _values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return _values;
            }
        }

        private static T Read<T>(string key, T defaultValue, Func<string, T> parse)
        {
            lock (Lock)
                return Values.TryGetValue(key, out var value) && value != null ? parse(value) : defaultValue;
        }

        private static void Write(string key, string value)
        {
            lock (Lock)
            {
                if (value == null)
                    Values.Remove(key);
                else
                    Values[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
            }
        }

        public static bool ContainsKey(string key)
        {
            lock (Lock)
                return Values.ContainsKey(key);
        }

        public static void Remove(string key) => Write(key, null);

        public static void Clear()
        {
            lock (Lock)
            {
                Values.Clear();
                File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
            }
        }

        public static string Get(string key, string defaultValue) => Read(key, defaultValue, v => v);
        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue, bool.Parse);
        public static int Get(string key, int defaultValue) => Read(key, defaultValue, v => int.Parse(v, CultureInfo.InvariantCulture));
        public static long Get(string key, long defaultValue) => Read(key, defaultValue, v => long.Parse(v, CultureInfo.InvariantCulture));
        public static double Get(string key, double defaultValue) => Read(key, defaultValue, v => double.Parse(v, CultureInfo.InvariantCulture));
        public static float Get(string key, float defaultValue) => Read(key, defaultValue, v => float.Parse(v, CultureInfo.InvariantCulture));
        public static DateTime Get(string key, DateTime defaultValue) => Read(key, defaultValue, v => DateTime.FromBinary(long.Parse(v, CultureInfo.InvariantCulture)));

        public static void Set(string key, string value) => Write(key, value);
        public static void Set(string key, bool value) => Write(key, value.ToString());
        public static void Set(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));
        public static void Set(string key, long value) => Write(key, value.ToString(CultureInfo.InvariantCulture));
        public static void Set(string key, double value) => Write(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static void Set(string key, float value) => Write(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static void Set(string key, DateTime value) => Write(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }

    /// <summary>
    /// Online unless NetworkAccess is set otherwise; a change raises ConnectivityChanged.
    /// </summary>
    public static class Connectivity
    {
        private static NetworkAccess _networkAccess = NetworkAccess.Internet;

        /// <summary>
        /// This value can be set here, and ConnectivityChanged is raised only when it changes, for
        /// example from Internet to None; Xamarin.Essentials gives a read-only value taken from the
        /// device's network.
        /// </summary>
        public static NetworkAccess NetworkAccess
        {
            get => _networkAccess;
            set
            {
                if (_networkAccess == value)
                    return;
                _networkAccess = value;
                ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(value));
            }
        }

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }

    public static class MainThread
    {
        /// <summary>
        /// IsMainThread is always true, and every invoke form runs the action at once on the
        /// calling thread, so code after BeginInvokeOnMainThread runs after the action;
        /// Xamarin.Essentials queues the action on the UI thread and returns.
        /// </summary>
        public static bool IsMainThread => true;

        public static void BeginInvokeOnMainThread(Action action) => action();

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            action();
            return Task.CompletedTask;
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> action) => action();
    }

    public static class FileSystem
    {
        internal static string DataRoot
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("ESSENTIALS_DATA_DIR");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(AppContext.BaseDirectory, "data");
                Directory.CreateDirectory(root);
                return root;
            }
        }

        private static string Folder(string name)
        {
            var path = Path.Combine(DataRoot, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static string CacheDirectory => Folder("cache");

        public static string AppDataDirectory => Folder("appdata");
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string _platform;

        private DevicePlatform(string platform)
        {
            _platform = platform;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");

        public static DevicePlatform Create(string devicePlatform) => new DevicePlatform(devicePlatform);

        public bool Equals(DevicePlatform other) => string.Equals(_platform, other._platform);
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
        public override int GetHashCode() => _platform?.GetHashCode() ?? 0;
        public override string ToString() => _platform ?? string.Empty;
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    /// <summary>
    /// The running machine: its OS for Platform and Version, the host's name for Model.
    /// </summary>
    public static class DeviceInfo
    {
        /// <summary>
        /// Platform is the first word of the OS description, for example "Linux" from "Linux 6.1
        /// ...", so it equals DevicePlatform.Android or iOS only when that word is Android or iOS;
        /// on a device Xamarin.Essentials reports the device's own platform. Manufacturer is the OS
        /// architecture, such as X64.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Create(RuntimeInformation.OSDescription.Split(' ')[0]);
        public static Version Version => Environment.OSVersion.Version;
        public static string Model => Environment.MachineName;
        public static string Manufacturer => RuntimeInformation.OSArchitecture.ToString();
        public static string Name => Environment.MachineName;
    }

    /// <summary>
    /// The entry assembly's name and version.
    /// </summary>
    public static class AppInfo
    {
        private static AssemblyName Entry => (Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly).GetName();

        public static string PackageName => Entry.Name;
        public static string Name => Entry.Name;
        public static Version Version => Entry.Version ?? new Version(1, 0);
        public static string VersionString => Version.ToString(3);
        public static string BuildString => Version.Revision < 0 ? "0" : Version.Revision.ToString(CultureInfo.InvariantCulture);
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }
        public string Subject { get; set; }
        public string Text { get; set; }
        public string Uri { get; set; }
    }

    public class FileBase
    {
        public FileBase(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public class ShareFile : FileBase
    {
        public ShareFile(string fullPath) : base(fullPath) { }
    }

    public class ReadOnlyFile : FileBase
    {
        public ReadOnlyFile(string fullPath) : base(fullPath) { }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }
        public ShareFile File { get; set; }
    }

    public class OpenFileRequest
    {
        public OpenFileRequest(string title, ReadOnlyFile file)
        {
            Title = title;
            File = file;
        }

        public string Title { get; set; }
        public ReadOnlyFile File { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(string text) => RequestAsync(new ShareTextRequest { Text = text });

        public static Task RequestAsync(string text, string title) => RequestAsync(new ShareTextRequest { Text = text, Title = title });

        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine($"[share] {request.Title}: {request.Subject} {request.Text} {request.Uri}".TrimEnd());
            return Task.CompletedTask;
        }

        public static Task RequestAsync(ShareFileRequest request)
        {
            Console.WriteLine($"[share] {request.Title}: file {request.File?.FullPath}");
            return Task.CompletedTask;
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode = BrowserLaunchMode.SystemPreferred)
        {
            Console.WriteLine($"[browser] {uri}");
            return Task.FromResult(true);
        }

        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode = BrowserLaunchMode.SystemPreferred)
            => OpenAsync(uri?.ToString(), launchMode);
    }

    public static class Launcher
    {
        public static Task<bool> OpenAsync(string uri)
        {
            Console.WriteLine($"[launcher] {uri}");
            return Task.FromResult(true);
        }

        public static Task<bool> OpenAsync(OpenFileRequest request)
        {
            Console.WriteLine($"[launcher] {request.Title}: file {request.File?.FullPath}");
            return Task.FromResult(true);
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number) => Console.WriteLine($"[dialer] {number}");
    }

    public static class Clipboard
    {
        /// <summary>
        /// Text holds the last value passed to SetTextAsync in this process; Xamarin.Essentials has
        /// no such property and reads the system clipboard through GetTextAsync.
        /// </summary>
        public static string Text { get; private set; }

        public static Task SetTextAsync(string text)
        {
            Text = text;
            Console.WriteLine($"[clipboard] {text}");
            return Task.CompletedTask;
        }
    }
}
