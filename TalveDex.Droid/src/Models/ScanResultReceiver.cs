/*
 * Broadcast receiver that routes scanner intents to the current page. The parameterless
 * constructor turns Build.Manufacturer into a DeviceName and builds a one-entry adapter map. The
 * Page constructor also creates a Scanner and an IntentFilter with the generic scan-result action
 * plus BlueBird- or Zebra-specific actions. OnReceive asks the adapter for the symbology and text,
 * hands both to the page and vibrates; a RestartScanException restarts scanning instead.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using TalveDex.Droid.Models;
using TalveDex.MVVM.Pages;
using TalveDex.Interfaces;
using TalveDex.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TalveDex.Droid.Models
{
    [BroadcastReceiver]

    public class ScanResultReceiver : BroadcastReceiver
    {
        private const string ResAction = "android.intent.action.SCANRESULT";
        public const string ScanZebra = "pridarex.SkanZebraAction";

        public Scanner Scanner { get; set; }
        public IntentFilter IntentFilter { get; set; }
        Page Page { get; }
        public DeviceName DeviceName { get; }
        /// <summary>
        /// Holds a single entry keyed by the detected DeviceName, so GetValue and GetScanType only
        /// ever look up that key.
        /// </summary>
        Dictionary<DeviceName, IScanTypeFromDevice> Adapter { get; }

        public ScanResultReceiver()
        {
            DeviceName = DeviceNameAttribute.GetEnumFromString(Build.Manufacturer);
            Adapter = new Dictionary<DeviceName, IScanTypeFromDevice>
            {
                { DeviceName, (IScanTypeFromDevice)Activator.CreateInstance(DeviceNameAttribute.GetFromEnum(DeviceName).Type) }
            };
        }

        /// <summary>
        /// Only this constructor sets Page, Scanner and IntentFilter. A receiver built with the
        /// parameterless one has a null Page, so OnReceive returns at the page check.
        /// </summary>
        public ScanResultReceiver(Page page) : this()
        {
            Page = page;
            Scanner = new Scanner(Xamarin.Essentials.Platform.CurrentActivity, DeviceName);
            IntentFilter = new IntentFilter();
            IntentFilter.AddAction(ResAction);
            // Other and Sewoo add no actions of their own, so their filter holds only ResAction.
            switch (DeviceName)
            {
                case DeviceName.BlueBird:
                    IntentFilter.AddAction(Bbapi.ActionBarcodeCallbackDecodingData);
                    IntentFilter.AddAction(Bbapi.ActionBarcodeCallbackRequestSuccess);
                    IntentFilter.AddAction(Bbapi.ActionBarcodeCallbackRequestFailed);
                    IntentFilter.AddAction(Bbapi.ActionBarcodeCallbackParameter);
                    IntentFilter.AddAction(Bbapi.ActionBarcodeCallbackGetStatus);
                    break;
                case DeviceName.Zebra:
                    IntentFilter.AddAction(ScanZebra);
                    break;
            }
        }

        #region receiver
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {


                // Page must be both a BasePage and an IScannerPage; otherwise the intent is
                // dropped silently.
                if (Page is not BasePage scanPage)
                    return; //no scanner page

                if (Page is not IScannerPage)
                    return;

                // The scan type and value are computed before ServeScanResult runs. A
                // RestartScanException from either step skips the vibration and calls
                // Scanner.ScanStart; other exceptions propagate.
                scanPage.ServeScanResult(GetScanType(intent), GetValue(intent));

                // A 500 ms vibration confirms a scan that reached the page.
                Vibration.Vibrate(500);
            }
            catch (RestartScanException ex)
            {
                //Restart escanowania
                this.Scanner.ScanStart();
            }
        }
 

        #endregion
        /// <summary>
        /// BlueBird action and extra names. Only the callback actions are added to the filter, and
        /// BlueBirdScanType reads ExtraIntData2 and ExtraBarcodeDecodingData.
        /// </summary>
        public static class Bbapi
        {
            // Intent action
            public const string ActionBarcodeOpen = "kr.co.bluebird.android.bbapi.action.BARCODE_OPEN";
            public const string ActionBarcodeClose = "kr.co.bluebird.android.bbapi.action.BARCODE_CLOSE";
            public const string ActionBarcodeSetTrigger = "kr.co.bluebird.android.bbapi.action.BARCODE_SET_TRIGGER";
            public const string ActionBarcodeCallbackRequestSuccess = "kr.co.bluebird.android.bbapi.action.BARCODE_CALLBACK_REQUEST_SUCCESS";
            public const string ActionBarcodeCallbackRequestFailed = "kr.co.bluebird.android.bbapi.action.BARCODE_CALLBACK_REQUEST_FAILED";
            public const string ActionBarcodeCallbackDecodingData = "kr.co.bluebird.android.bbapi.action.BARCODE_CALLBACK_DECODING_DATA";
            public const string ActionBarcodeSetParameter = "kr.co.bluebird.android.bbapi.action.BARCODE_SET_PARAMETER";
            public const string ActionBarcodeGetParameter = "kr.co.bluebird.android.bbapi.action.BARCODE_GET_PARAMETER";
            public const string ActionBarcodeCallbackParameter = "kr.co.bluebird.android.bbapi.action.BARCODE_CALLBACK_PARAMETER";
            public const string ActionBarcodeGetStatus = "kr.co.bluebird.android.action.BARCODE_GET_STATUS";
            public const string ActionBarcodeCallbackGetStatus = "kr.co.bluebird.android.action.BARCODE_CALLBACK_GET_STATUS";

            // Intent extra data
            public const string ExtraBarcodeDecodingData = "EXTRA_BARCODE_DECODING_DATA";
            public const string ExtraHandle = "EXTRA_HANDLE";
            public const string ExtraIntData2 = "EXTRA_INT_DATA2";
            public const string ExtraStrData1 = "EXTRA_STR_DATA1";
            public const string ExtraIntData3 = "EXTRA_INT_DATA3";
        }

        /// <summary>
        /// Delegates to the adapter registered for the detected device.
        /// </summary>
        private string GetValue(Intent intent)
        {
            return Adapter[DeviceName].GetValue(intent);
        }

        /// <summary>
        /// The adapter's integer is cast straight to ScanType, so the 0 returned by
        /// AnotherScanType, or by BlueBird for other actions, becomes ScanType's zero value.
        /// </summary>
        private ScanType GetScanType(Intent intent)
        {
            return (ScanType)Adapter[DeviceName].GetScanTypeInt(intent);
        }
    }
}
