using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Android.App;
using BaseLinkerServer;
using JallaNor.Model.WebService;
using OperatorApiServer;
using TalveDex.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace TalveDex.Tests
{
    /// <summary>
    /// The app started as on the device: both server stand-ins on free ports, the UI loop on its
    /// own thread and SplashActivity launched once for all tests.
    /// </summary>
    public static class Device
    {
        private static readonly object Gate = new object();
        private static bool _started;

        public static BaseLinkerApi BaseLinker { get; private set; }
        public static string OperatorApiAddress { get; private set; }
        public static List<string> Alerts { get; } = new List<string>();
        public static Page Shown { get; private set; }

        public static void Start()
        {
            lock (Gate)
            {
                // The flag is set under Gate, so test classes that all call Start share one app.
                // It is set before any step, so a start that throws is not tried again.
                if (_started) return;
                _started = true;
                // A fresh device: its own database and preferences in folders that do not exist yet, and no
                // crash report left from before.
                var data = Path.Combine(Path.GetTempPath(), "talvedex-tests-" + Guid.NewGuid().ToString("N"));
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
                Environment.SetEnvironmentVariable("TALVEDEX_HOME", data);
                File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Fatal.log"));
                Android.OS.Build.Manufacturer = "zebra technologies";
                BaseLinker = new BaseLinkerApi();
                BaseLinker.Start(FreePort());
                var operatorApi = new OperatorApi();
                operatorApi.Start(FreePort(), BaseLinker.ConnectorUrl);
                FunctionApi.ApiAddress = OperatorApiAddress = operatorApi.BaseAddress;
                Dialogs.Shown += text => { lock (Alerts) Alerts.Add(text); };
                FormsAppCompatActivity.PageShown += page => Shown = page;
                // The loop must be running before the activity launch, because Run waits for the
                // loop to execute the work. As a background thread it does not keep the test
                // process alive.
                new Thread(UiLoop.Run) { IsBackground = true }.Start();
                Run(() => Activity.Launch(typeof(SplashActivity)));
            }
        }

        private static int FreePort()
        {
            // Port 0 makes the OS choose a free port. The port is read back and the listener
            // stopped so the server can bind to it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static T Run<T>(Func<T> func)
        {
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                UiLoop.Invoke(() =>
                {
                    // Any exception is caught so the loop keeps running, and the finally releases
                    // the waiting test thread even when func throws.
                    try { result = func(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                // Fails the test if the loop has not finished the work within 30 seconds.
                Assert.True(done.Wait(30000), "the UI loop did not answer");
            }
            // The exception from func is thrown again here so the test fails with it on its own
            // thread.
            if (error != null) throw error;
            return result;
        }

        public static void Run(Action action) => Run(() => { action(); return 0; });

        /// <summary>Calls a private member of a page as its XAML event would.</summary>
        public static void Invoke(object target, string method, params object[] args) =>
            Run(() => target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(target, args));

        public static void WaitFor(Func<bool> condition, string what, int milliseconds = 15000)
        {
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            // The condition runs on the UI loop, so it reads UI state from that thread. With the
            // 15000 ms default and 50 ms pauses, about 300 checks are made before the assertion
            // fails.
            while (!Run(condition))
            {
                Assert.True(DateTime.Now < end, "waited in vain for " + what);
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Matches by substring. Alerts stay in the list until ClearAlerts, so an alert raised by
        /// an earlier step also satisfies this wait.
        /// </summary>
        public static void WaitForAlert(string text) =>
            WaitFor(() => { lock (Alerts) return Alerts.Any(a => a.Contains(text)); }, "the alert " + text);

        public static void ClearAlerts()
        {
            lock (Alerts) Alerts.Clear();
            while (Dialogs.Answer("Ok")) { }
            while (Dialogs.Answers.TryDequeue(out _)) { }
        }

        public static T WaitForPage<T>() where T : Page
        {
            // Shown holds only the page most recently reported by PageShown. The wait ends when
            // the newest page is a T; an earlier T that has since been replaced does not count.
            WaitFor(() => Shown is T, "the page " + typeof(T).Name);
            return (T)Shown;
        }

        /// <summary>
        /// The Shell navigation is started on the UI loop, and the test waits up to 15 seconds for
        /// the returned task to end.
        /// </summary>
        public static void GoTo(string route) => Await(() => Shell.Current.GoToAsync(route));

        /// <summary>Starts the work on the UI loop and waits for it to end.</summary>
        public static void Await(Func<System.Threading.Tasks.Task> work) => Assert.True(Run(work).Wait(15000), "the UI work did not end");
    }
}
