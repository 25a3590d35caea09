// Stand-in for Xamarin.Essentials off the device: preferences kept in a file under TALVEDEX_HOME
// (or ~/.talvedex), clipboard and speech kept in memory, permissions granted, vibration logged.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("TALVEDEX_HOME");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".talvedex");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string CacheDirectory
        {
            get { var d = Path.Combine(AppDataDirectory, "cache"); Directory.CreateDirectory(d); return d; }
        }
    }

    /// <summary>Key/value pairs kept in preferences.txt, one "key=value" a line (value escaped).</summary>
    public static class Preferences
    {
        static readonly object Gate = new object();
        static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "preferences.txt");

        static Dictionary<string, string> Load()
        {
            var d = new Dictionary<string, string>();
            if (!File.Exists(FilePath)) return d;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var i = line.IndexOf('=');
                if (i > 0) d[line.Substring(0, i)] = line.Substring(i + 1).Replace("\\n", "\n").Replace("\\\\", "\\");
            }
            return d;
        }

        static void Save(Dictionary<string, string> d) =>
            File.WriteAllLines(FilePath, d.Select(p => p.Key + "=" + p.Value.Replace("\\", "\\\\").Replace("\n", "\\n")));

        static T Get<T>(string key, T defaultValue, Func<string, T> parse)
        {
            lock (Gate)
            {
                if (!Load().TryGetValue(key, out var s)) return defaultValue;
                try { return parse(s); } catch (FormatException) { return defaultValue; }
            }
        }

        static void SetRaw(string key, string value)
        {
            lock (Gate)
            {
                var d = Load();
                if (value == null) d.Remove(key); else d[key] = value;
                Save(d);
            }
        }

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static bool ContainsKey(string key) { lock (Gate) return Load().ContainsKey(key); }
        public static void Remove(string key) => SetRaw(key, null);
        public static void Clear() { lock (Gate) Save(new Dictionary<string, string>()); }

        public static string Get(string key, string defaultValue) => Get(key, defaultValue, s => s);
        public static bool Get(string key, bool defaultValue) => Get(key, defaultValue, bool.Parse);
        public static int Get(string key, int defaultValue) => Get(key, defaultValue, s => int.Parse(s, Inv));
        public static long Get(string key, long defaultValue) => Get(key, defaultValue, s => long.Parse(s, Inv));
        public static double Get(string key, double defaultValue) => Get(key, defaultValue, s => double.Parse(s, Inv));
        public static float Get(string key, float defaultValue) => Get(key, defaultValue, s => float.Parse(s, Inv));
        public static DateTime Get(string key, DateTime defaultValue) => Get(key, defaultValue, s => DateTime.FromBinary(long.Parse(s, Inv)));

        public static void Set(string key, string value) => SetRaw(key, value);
        public static void Set(string key, bool value) => SetRaw(key, value.ToString());
        public static void Set(string key, int value) => SetRaw(key, value.ToString(Inv));
        public static void Set(string key, long value) => SetRaw(key, value.ToString(Inv));
        public static void Set(string key, double value) => SetRaw(key, value.ToString("R", Inv));
        public static void Set(string key, float value) => SetRaw(key, value.ToString("R", Inv));
        public static void Set(string key, DateTime value) => SetRaw(key, value.ToBinary().ToString(Inv));
    }

    public static class VersionTracking
    {
        /// <summary>
        /// The version comes from the entry assembly, or from this library's assembly if there is
        /// none. Xamarin.Essentials reports the installed app package's version instead.
        /// </summary>
        static Version Version => (Assembly.GetEntryAssembly() ?? typeof(VersionTracking).Assembly).GetName().Version;
        public static string CurrentVersion => Version.ToString(3);
        public static string CurrentBuild => Version.Build.ToString(CultureInfo.InvariantCulture);
    }

    public static class Clipboard
    {
        static string text;
        public static bool HasText => !string.IsNullOrEmpty(text);
        public static Task SetTextAsync(string value) { text = value; return Task.CompletedTask; }
        public static Task<string> GetTextAsync() => Task.FromResult(text);
    }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);
            public virtual Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
        }

        public class Camera : BasePermission { }

        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission, new() => new T().CheckStatusAsync();
        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission, new() => new T().RequestAsync();
    }

    public static class Vibration
    {
        public static void Vibrate() => Vibrate(500);
        public static void Vibrate(double duration) => Console.WriteLine($"[vibrate {duration} ms]");
        public static void Vibrate(TimeSpan duration) => Vibrate(duration.TotalMilliseconds);
        public static void Cancel() { }
    }

    public class Locale
    {
        internal Locale(string language, string country, string name, string id) { Language = language; Country = country; Name = name; Id = id; }
        public string Language { get; }
        public string Country { get; }
        public string Name { get; }
        public string Id { get; }
    }

    public class SpeechOptions
    {
        public Locale Locale { get; set; }
        public float? Pitch { get; set; }
        public float? Volume { get; set; }
    }

    public static class TextToSpeech
    {
        /// <summary>Every text passed to SpeakAsync, in order.</summary>
        public static List<string> Spoken { get; } = new List<string>();

        /// <summary>
        /// Two fixed locales are returned. Xamarin.Essentials lists the locales installed on the
        /// device.
        /// </summary>
        public static Task<IEnumerable<Locale>> GetLocalesAsync() =>
            Task.FromResult<IEnumerable<Locale>>(new[] { new Locale("pl", "PL", "polski (Polska)", "pl-PL"), new Locale("en", "US", "English (United States)", "en-US") });

        public static Task SpeakAsync(string text, CancellationToken cancelToken = default) => SpeakAsync(text, null, cancelToken);

        /// <summary>
        /// The options and the token are ignored. The text is only recorded and printed, and the
        /// task is already complete. Xamarin.Essentials completes the task when speech ends.
        /// </summary>
        public static Task SpeakAsync(string text, SpeechOptions options, CancellationToken cancelToken = default)
        {
            lock (Spoken) Spoken.Add(text);
            Console.WriteLine("[speech] " + text);
            return Task.CompletedTask;
        }
    }

    public static class MainThread
    {
        /// <summary>
        /// The calling thread always counts as the main thread. BeginInvokeOnMainThread runs the
        /// action at once on the caller, before it returns; Xamarin.Essentials queues it to the UI
        /// thread instead.
        /// </summary>
        public static bool IsMainThread => true;
        public static void BeginInvokeOnMainThread(Action action) => action();
        public static Task InvokeOnMainThreadAsync(Action action) { action(); return Task.CompletedTask; }
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> func) => func();
    }

    /// <summary>The Android activity is kept as dynamic so this library needs no Android types.</summary>
    public static class Platform
    {
        public static dynamic CurrentActivity { get; private set; }
        public static void Init(object activity, object bundle) => CurrentActivity = activity;
    }
}
