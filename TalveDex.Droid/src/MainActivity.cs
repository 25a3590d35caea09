using System.IO;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using TalveDex.Droid.Models;
using TalveDex.Interfaces;
using TalveDex.Models;
using TalveDex.MVVM.Pages;
using TalveDex.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace TalveDex.Droid
{
    [Activity(Label = "BL Skaner 2.0", Icon = "@drawable/logo_original", Theme = "@style/Theme.Splash")]
    public class MainActivity : FormsAppCompatActivity
    {
        private readonly OtgScanner _otgScanner = new OtgScanner();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // An unhandled exception is kept in Fatal.log, which LoginPage shows as the crash report at the next start.
            AndroidEnvironment.UnhandledExceptionRaiser += (sender, e) => File.WriteAllText(
                Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "Fatal.log"), e.Exception.ToString());

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);
            DependencyService.Register<IDeviceGuid, DeviceGuid>();
            DependencyService.Register<IImageResizer, ImageResizer>();

            LoadApplication(new App());
        }

        /// <summary>
        /// With the OTG scanner on, the keys of a code between the prefix and the suffix are read
        /// by the OtgScanner, and the whole code goes to the page on the screen.
        /// </summary>
        public override bool DispatchKeyEvent(KeyEvent e)
        {
            var key = VirualKeyManager.CatchKey(e);
            if (!Config.OtgScan || e.Action != KeyEventActions.Down || key == null)
            {
                return base.DispatchKeyEvent(e);
            }

            if (_otgScanner.Read(key.ToString(), out var code))
            {
                return true;
            }

            if (string.IsNullOrEmpty(code))
            {
                return base.DispatchKeyEvent(e);
            }

            (Shell.Current?.CurrentPage as BasePage)?.ServeScanResult(ScanType.All, code);
            return true;
        }
    }
}
