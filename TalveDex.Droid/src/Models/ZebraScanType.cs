using Android.Content;
using TalveDex.Droid.Models;

namespace TalveDex.Droid.Models
{
    public class ZebraScanType : IScanTypeFromDevice
    {
        public int GetScanTypeInt(Intent intent)
        {
            int data = intent.GetIntExtra("symbolID", 0);
            return BarcodeSymbologyPridarex.GetUniwersalSymbolBarcode(DeviceName.Zebra, data);
        }

        public string GetValue(Intent intent)
        {
            return intent.GetStringExtra("value");
        }
    }
}
