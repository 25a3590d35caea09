/*
 * Connects the current page to the hardware scanner. Activate registers a ScanResultReceiver for
 * an IScannerPage on the current Activity, calling Deactivate first so at most one receiver is
 * registered; Deactivate unregisters it and closes its scanner. The receiver is stored in
 * ScannerSingleton, so all ScannerService instances share it. On Zebra devices, Activate also
 * creates an EMDK BarcodeScannerManager held by ScanBarZebraInstance, and GetZebraCode
 * rebroadcasts each of its scans with the ScanResultReceiver.ScanZebra action.
 */
using Android.Content;
using TalveDex.Droid.Models.Zebra;
using TalveDex.Interfaces;
using Symbol.XamarinEMDK.Barcode;
using static Symbol.XamarinEMDK.Barcode.ScanDataCollection;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(TalveDex.Droid.Models.ScannerService))]

namespace TalveDex.Droid.Models
{
    public class ScannerService : IScannerService
    {
        public void Activate(Xamarin.Forms.Page page)
        {
            if (!HasCorrectPhysicalScanner) return;

            if (!(page is IScannerPage)) return;

            Deactivate();

            ScanResultReceiver = new ScanResultReceiver(page);
            Activity.RegisterReceiver(ScanResultReceiver, ScanResultReceiver.IntentFilter);

            // A throwaway receiver, built only to read the detected DeviceName.
            var device = new ScanResultReceiver();
            if (device.DeviceName != DeviceName.Zebra) return;

            // The manager is created and subscribed once, so repeated activations do not attach
            // GetZebraCode again.
            if (ScanBarZebraInstance.Instance().ScannerManager != null) return; // not init();

            ScanBarZebraInstance.Instance().ScannerManager = new BarcodeScannerManager(Activity);
            ScanBarZebraInstance.Instance().ScannerManager.ScanReceived += GetZebraCode;
        }

        private static void GetZebraCode(object sender, ScanData data)
        {
            var label = data.LabelType.Name();
            var idSymbology = data.LabelType.Ordinal();
            var value = data.Data;

            var intent = new Intent(ScanResultReceiver.ScanZebra)
                .PutExtra("symbolName", label)
                .PutExtra("symbolID", idSymbology)
                .PutExtra("value", value);

            Activity.SendBroadcast(intent);
        }

        public void Deactivate()
        {
            if (ScanResultReceiver == null) return;
            Activity.UnregisterReceiver(ScanResultReceiver);
            ScanResultReceiver.Scanner.Close();
            ScanResultReceiver = null;
        }

        public bool HasCorrectPhysicalScanner => new ScanResultReceiver().DeviceName != DeviceName.Other;

        private static ScanResultReceiver ScanResultReceiver
        {
            get => ScannerSingleton.Instance.ScanResultReceiver;
            set => ScannerSingleton.Instance.ScanResultReceiver = value;
        }

        private static Android.App.Activity Activity => Platform.CurrentActivity;
    }
}
