// Stands in for the Android host (Mono.Android): activities, intents and broadcasts, Build, settings,
// key events, bitmaps, resource ids and the attributes the Android project names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        /// <summary>
        /// Dispose does nothing here; in Mono.Android it releases the Java peer of the object.
        /// </summary>
        public void Dispose() { }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// Empty here; in Mono.Android it refreshes the generated resource ids.
        /// </summary>
        public static void UpdateIdValues() { }
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception) => Exception = exception;
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        /// <summary>Raised by the UI loop for an exception nothing caught, as Android does before the crash.</summary>
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        internal static void RaiseThrowable(Exception exception) =>
            UnhandledExceptionRaiser?.Invoke(null, new RaiseThrowableEventArgs(exception));
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    public static class Build
    {
        // the host sets it (AndroidHost reads ANDROID_MANUFACTURER)
        public static string Manufacturer { get; set; } = Environment.GetEnvironmentVariable("ANDROID_MANUFACTURER") ?? "unknown";
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            public static string GetString(Content.ContentResolver resolver, string name) =>
                resolver.Values.TryGetValue(name, out var v) ? v : null;
        }
    }
}

namespace Android.Content
{
    public class ContentResolver : Java.Lang.Object
    {
        // secure settings of the device; the host fills them (ANDROID_ID)
        public Dictionary<string, string> Values { get; } = new Dictionary<string, string>
        {
            { Provider.Settings.Secure.AndroidId, Environment.GetEnvironmentVariable("ANDROID_ID") ?? "0000000000000000" }
        };
    }

    public class Context : Java.Lang.Object
    {
        private static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> Receivers = new List<(BroadcastReceiver, IntentFilter)>();
        private static readonly ContentResolver Resolver = new ContentResolver();

        /// <summary>Every broadcast sent, newest last (the host and tests read it).</summary>
        public static List<Intent> Broadcasts { get; } = new List<Intent>();

        /// <summary>Raised for each activity started with StartActivity(Type).</summary>
        public static event Action<App.Activity> ActivityStarted;

        public ContentResolver ContentResolver => Resolver;

        /// <summary>
        /// Receivers run at once on the calling thread before this returns, while Android delivers
        /// broadcasts later, on the main thread.
        /// </summary>
        public virtual void SendBroadcast(Intent intent)
        {
            List<(BroadcastReceiver Receiver, IntentFilter Filter)> targets;
            lock (Receivers)
            {
                Broadcasts.Add(intent);
                targets = Receivers.Where(r => r.Filter.HasAction(intent.Action)).ToList();
            }
            foreach (var t in targets) t.Receiver.OnReceive(this, intent);
        }

        /// <summary>
        /// Always returns null, where Android returns a matching sticky broadcast if one exists.
        /// </summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Receivers) Receivers.Add((receiver, filter));
            return null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Receivers) Receivers.RemoveAll(r => r.Receiver == receiver);
        }

        /// <summary>
        /// The activity is built and its OnCreate runs synchronously inside this call; Android
        /// starts activities asynchronously from an Intent and runs the rest of the lifecycle too.
        /// </summary>
        public virtual void StartActivity(Type type)
        {
            var activity = (App.Activity)Activator.CreateInstance(type);
            activity.PerformCreate(null);
            ActivityStarted?.Invoke(activity);
        }
    }

    public class Intent : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _extras = new Dictionary<string, object>();

        public Intent(string action) { Action = action; }

        public string Action { get; set; }

        public IReadOnlyDictionary<string, object> Extras => _extras;

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, byte[] value) => Put(name, value);

        private Intent Put(string name, object value)
        {
            _extras[name] = value;
            return this;
        }

        public int GetIntExtra(string name, int defaultValue) => _extras.TryGetValue(name, out var v) && v is int i ? i : defaultValue;
        public string GetStringExtra(string name) => _extras.TryGetValue(name, out var v) ? v as string : null;
        public byte[] GetByteArrayExtra(string name) => _extras.TryGetValue(name, out var v) ? v as byte[] : null;
    }

    public class IntentFilter : Java.Lang.Object
    {
        private readonly List<string> _actions = new List<string>();

        public void AddAction(string action) => _actions.Add(action);

        public bool HasAction(string action) => _actions.Contains(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object { }
}

namespace Android.Hardware
{
    public class Camera : Java.Lang.Object { }
}

namespace Android.App
{
    public class Application : Content.Context
    {
        /// <summary>The application context; the host creates it.</summary>
        public static Content.Context Context { get; set; } = new Application();
    }

    public class Activity : Content.Context
    {
        /// <summary>The activity on the screen.</summary>
        public static Activity Current { get; private set; }

        internal void PerformCreate(OS.Bundle bundle)
        {
            Current = this;
            OnCreate(bundle);
        }

        public static Activity Launch(Type type)
        {
            // The device gives the app its local data folder before the first activity starts.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            Application.Context.StartActivity(type);
            return Current;
        }

        protected virtual void OnCreate(OS.Bundle savedInstanceState) { }

        /// <summary>
        /// Returns false without passing the key to any view, unlike Android, which dispatches it
        /// to the window.
        /// </summary>
        public virtual bool DispatchKeyEvent(Views.KeyEvent e) => false;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
    }
}

namespace Android.Content
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute { }
}

namespace Android.Views
{
    public enum KeyEventActions { Down = 0, Up = 1 }

    [Flags]
    public enum MetaKeyStates { None = 0, ShiftOn = 1 }

    public class KeyEvent : Java.Lang.Object
    {
        private readonly char _char;

        public KeyEvent(KeyEventActions action, char unicodeChar, MetaKeyStates metaState = MetaKeyStates.None)
        {
            Action = action;
            _char = unicodeChar;
            MetaState = metaState;
        }

        public KeyEventActions Action { get; }
        public MetaKeyStates MetaState { get; }

        /// <summary>
        /// The meta state passed in is ignored: the stored character comes back unchanged, whereas
        /// Android applies it, for example shift for capitals.
        /// </summary>
        public int GetUnicodeChar(MetaKeyStates metaState) => _char;
    }
}

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        public enum CompressFormat { Jpeg, Png }

        internal System.Drawing.Bitmap Image { get; }

        internal Bitmap(System.Drawing.Bitmap image) { Image = image; }

        public int Width => Image.Width;
        public void Recycle() => Image.Dispose();
        public int Height => Image.Height;

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(new System.Drawing.Bitmap(src.Image, dstWidth, dstHeight));

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var codec = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders().First(c =>
                c.FormatID == (format == CompressFormat.Jpeg ? System.Drawing.Imaging.ImageFormat.Jpeg : System.Drawing.Imaging.ImageFormat.Png).Guid);
            var parameters = new System.Drawing.Imaging.EncoderParameters(1);
            parameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
            Image.Save(stream, codec, parameters);
            return true;
        }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            try
            {
                return new Bitmap(new System.Drawing.Bitmap(new MemoryStream(data, offset, length))); // GDI+ keeps the stream
            }
            catch (ArgumentException)
            {
                return null; // not an image
            }
        }
    }
}
