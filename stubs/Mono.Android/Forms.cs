// Stands in for Xamarin.Forms.Platform.Android: Forms.Init, FormsAppCompatActivity and the platform
// services Xamarin.Forms needs (main-thread loop, timers, sizes, system resources, alerts).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle)
        {
            if (IsInitialized) return;
            Device.PlatformServices = new Platform.Android.AndroidPlatformServices();
            Device.Info = new Platform.Android.AndroidDeviceInfo();
            DependencyService.Register<Platform.Android.SystemResourcesProvider>();
            Platform.Android.Dialogs.Subscribe();
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>The single UI thread: a queue of work run by Run() on the thread that calls it.</summary>
    public sealed class UiLoop : SynchronizationContext
    {
        private static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        public static readonly UiLoop Instance = new UiLoop();
        public static int ThreadId { get; private set; } = -1;

        public override void Post(SendOrPostCallback d, object state) => Queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread.ManagedThreadId == ThreadId) { d(state); return; }
            using (var done = new ManualResetEventSlim())
            {
                Queue.Add(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
        }

        public static void Invoke(Action action) => Queue.Add(action);

        /// <summary>Runs queued work until Stop(); an exception is raised to the app's handler and printed, as an unhandled crash would be logged.</summary>
        public static void Run()
        {
            ThreadId = Thread.CurrentThread.ManagedThreadId;
            SetSynchronizationContext(Instance);
            foreach (var action in Queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e)
                {
                    global::Android.Runtime.AndroidEnvironment.RaiseThrowable(e);
                    Console.WriteLine("EXCEPTION: " + e);
                }
            }
        }

        public static void Stop() => Queue.CompleteAdding();
    }

    public partial class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static Application Application { get; private set; }

        /// <summary>
        /// Unlike Xamarin.Forms, which builds Android renderers for the main page and makes them
        /// the activity's content view, LoadApplication here draws no native views: it only marks
        /// pages as platform-enabled and prints the page that is current.
        /// </summary>
        public void LoadApplication(Application application)
        {
            Application = application;
            Application.Current = application;
            typeof(Application).GetMethod("SendStart", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(application, null);
            // The device shows the page of the current Shell route: it appears, the one before
            // disappears, and the host prints it.
            application.ModalPushed += (s, e) => { Console.WriteLine("MODAL: " + e.Modal.GetType().Name); Device.BeginInvokeOnMainThread(ShowCurrentPage); };
            application.ModalPopped += (s, e) => { Console.WriteLine("MODAL CLOSED: " + e.Modal.GetType().Name); Device.BeginInvokeOnMainThread(ShowCurrentPage); };
            // Every page that gets on the screen has its renderer: alerts shown on it come up.
            application.DescendantAdded += (s, e) => Render(e.Element);
            Render(application.MainPage);
            if (application.MainPage is Shell shell) shell.Navigated += (s, e) => ShowCurrentPage();
            ShowCurrentPage();
        }
    }

    public partial class FormsAppCompatActivity
    {
        private static Page _shown;

        public static event Action<Page> PageShown;

        private static void Render(Element element)
        {
            if (element is Page page) ((IVisualElementController)page).IsPlatformEnabled = true;
        }

        private static void ShowCurrentPage()
        {
            var page = Application.MainPage;
            var modals = page?.Navigation.ModalStack;
            if (modals?.Count > 0) page = modals[modals.Count - 1];
            else if (page is Shell shell)
            {
                var section = shell.CurrentItem?.CurrentItem;
                var stack = section?.Stack;
                page = stack != null && stack.Count > 1
                    ? stack[stack.Count - 1]
                    : (Page)((IShellContentController)section?.CurrentItem)?.GetOrCreateContent();
            }
            if (page == null || page == _shown) return;
            Render(page);
            (_shown as IPageController)?.SendDisappearing();
            _shown = page;
            Console.WriteLine($"PAGE: {page.GetType().Name} {page.Title}");
            PageShown?.Invoke(page);
            ((IPageController)page).SendAppearing();
        }
    }

    /// <summary>Alerts and action sheets as the device shows them: printed, answered from Answers or else stdin-fed host.</summary>
    public static class Dialogs
    {
        /// <summary>Scripted answers: "yes"/"no" or accept/cancel text for alerts, a button text for action sheets.</summary>
        public static ConcurrentQueue<string> Answers { get; } = new ConcurrentQueue<string>();

        /// <summary>Alerts and sheets still waiting for an answer (the host answers them with "answer TEXT").</summary>
        public static ConcurrentQueue<Action<string>> Pending { get; } = new ConcurrentQueue<Action<string>>();

        public static event Action<string> Shown;

        /// <summary>
        /// Alerts, action sheets and prompts are only printed and answered from Answers or a later
        /// Answer call, whereas Xamarin.Forms shows a native Android dialog for each.
        /// </summary>
        internal static void Subscribe()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Dialogs), Page.AlertSignalName, (page, a) =>
            {
                Show($"ALERT: {a.Title} | {a.Message} | [{a.Accept}] [{a.Cancel}]", answer =>
                    a.SetResult(a.Accept != null && (answer == a.Accept || answer == "yes" || answer == "ok")));
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(Dialogs), Page.ActionSheetSignalName, (page, a) =>
            {
                Show($"SHEET: {a.Title} | [{string.Join("] [", a.Buttons ?? new string[0])}] cancel=[{a.Cancel}] destroy=[{a.Destruction}]",
                    answer => a.SetResult(answer));
            });
            MessagingCenter.Subscribe<Page, PromptArguments>(typeof(Dialogs), Page.PromptSignalName, (page, a) =>
            {
                Show($"PROMPT: {a.Title} | {a.Message} | [{a.Accept}] [{a.Cancel}]", answer => a.SetResult(answer));
            });
        }

        private static void Show(string text, Action<string> answer)
        {
            Console.WriteLine(text);
            Shown?.Invoke(text);
            if (Answers.TryDequeue(out var scripted)) { Console.WriteLine("ANSWER: " + scripted); answer(scripted); }
            else Pending.Enqueue(answer);
        }

        /// <summary>Answers the oldest open dialog; false if none is open.</summary>
        public static bool Answer(string text)
        {
            if (!Pending.TryDequeue(out var answer)) return false;
            UiLoop.Invoke(() => answer(text));
            return true;
        }
    }

    /// <summary>
    /// Screen size and scaling are fixed at 720×1280 pixels and 2 here, whereas Xamarin.Forms reads
    /// them from the device's display metrics.
    /// </summary>
    internal class AndroidDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(720, 1280);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 2;
    }

    public class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var d = new ResourceDictionary();
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                         Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
                d[key] = new Style(typeof(Label));
            return d;
        }
    }

    internal class AndroidPlatformServices : IPlatformServices
    {
        private static readonly HttpClient Http = new HttpClient();

        public bool IsInvokeRequired => Thread.CurrentThread.ManagedThreadId != UiLoop.ThreadId;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// The theme is always Light here, whereas Xamarin.Forms reports the system's light or dark
        /// mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => UiLoop.Invoke(action);

        public Ticker CreateTicker() => new LoopTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) =>
            BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(input))).Replace("-", "");

        public string GetMD5Hash(string input) => GetHash(input);

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Body: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await Http.GetAsync(uri, cancellationToken);
            return await response.Content.ReadAsStreamAsync();
        }

        /// <summary>
        /// Isolated storage throws here, whereas Xamarin.Forms returns a store for the app.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        /// <summary>
        /// The address is only printed here, whereas Xamarin.Forms starts an Android activity to
        /// open it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("OPEN URI: " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => UiLoop.Invoke(() =>
            {
                if (!callback()) timer.Dispose();
            }), null, interval, interval);
        }

        public void QuitApplication() => UiLoop.Stop();

        /// <summary>
        /// Every view measures 0×0 here, whereas Xamarin.Forms measures the native view against the
        /// constraints.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(0, 0));
    }

    internal class LoopTicker : Ticker
    {
        private Timer _timer;

        /// <summary>
        /// Ticks come from a fixed 16 ms timer here, whereas the Android ticker of Xamarin.Forms
        /// runs off a platform animator.
        /// </summary>
        protected override void EnableTimer() =>
            _timer = new Timer(_ => UiLoop.Invoke(() => SendSignals()), null, 16, 16);

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}
