// Stand-in for the Android device that runs the app: it launches the MainLauncher activity
// (TalveDex.Droid.SplashActivity), runs the UI loop, prints each page, alert and message, and turns
// each line typed on standard input into what the device would deliver:
//   scan CODE [SYMBOLOGY]  the hardware scanner of ANDROID_MANUFACTURER (bluebird, alps = Sewoo,
//                          zebra technologies through EMDK); SYMBOLOGY is the device's number
//   otg TEXT               keys of a keyboard (OTG) scanner
//   camera CODE            the camera's result while the camera scanner page is open
//   answer TEXT            the button pressed on the oldest open alert
//   quit
using System;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using TalveDex.Droid;
using Xamarin.Forms.Platform.Android;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace AndroidHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            UiLoop.Invoke(() => Activity.Launch(typeof(SplashActivity)));
            new Thread(ReadInput) { IsBackground = true }.Start();
            UiLoop.Run();
        }

        private static void ReadInput()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var parts = line.Trim().Split(new[] { ' ' }, 2);
                var argument = parts.Length > 1 ? parts[1] : "";
                switch (parts[0])
                {
                    case "scan":
                        UiLoop.Invoke(() => Scan(argument));
                        break;
                    case "otg":
                        UiLoop.Invoke(() =>
                        {
                            foreach (var key in argument)
                                Activity.Current.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, key));
                        });
                        break;
                    case "camera":
                        UiLoop.Invoke(() =>
                        {
                            if (ZXingScannerPage.Current == null) Console.WriteLine("The camera is not open");
                            else ZXingScannerPage.Current.Deliver(argument, BarcodeFormat.EAN_13);
                        });
                        break;
                    case "answer":
                        if (!Dialogs.Answer(argument)) Console.WriteLine("No alert is open");
                        break;
                    case "quit":
                        UiLoop.Stop();
                        return;
                }
            }
        }

        private static void Scan(string argument)
        {
            var parts = argument.Split(' ');
            var code = parts[0];
            var symbology = parts.Length > 1 ? int.Parse(parts[1]) : -1;
            switch (Build.Manufacturer.ToLower())
            {
                case "bluebird":
                    Activity.Current.SendBroadcast(new Intent("kr.co.bluebird.android.bbapi.action.BARCODE_CALLBACK_DECODING_DATA")
                        .PutExtra("EXTRA_BARCODE_DECODING_DATA", Encoding.Default.GetBytes(code))
                        .PutExtra("EXTRA_INT_DATA2", symbology));
                    break;
                case "alps":
                    Activity.Current.SendBroadcast(new Intent("android.intent.action.SCANRESULT")
                        .PutExtra("value", code)
                        .PutExtra("type", symbology));
                    break;
                case "zebra technologies":
                    Symbol.XamarinEMDK.Barcode.Scanner.Deliver(code, Symbol.XamarinEMDK.Barcode.LabelType.Ean13);
                    break;
                default:
                    Console.WriteLine($"This device ({Build.Manufacturer}) has no hardware scanner");
                    break;
            }
        }
    }
}
