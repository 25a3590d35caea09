/*
 * Zebra adapter: reads the symbology from the "symbolID" int extra, defaulting to 0, and the text
 * from "value", then maps the symbology through the universal table.
 */
using Android.Content;
using TalveDex.Droid.Models;

namespace TalveDex.Droid.Models
{
    public class ZebraScanType : IScanTypeFromDevice
    {
        public int GetScanTypeInt(Intent intent)
        {
            int symbology = intent.GetIntExtra("symbolID", 0);
            return BarcodeSymbologyPridarex.GetUniwersalSymbolBarcode(DeviceName.Zebra, symbology);
        }

        public string GetValue(Intent intent)
        {
            return intent.GetStringExtra("value");
        }
    }
}
